using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Xml.Linq;
using Solmetix.PrintShop.Models;
using Xunit;

namespace PrintShop.Tests.PrintShopModels
{
    /// <summary>
    /// The ready-made lists are WPF classes; what they rest on here is their data: each thumbnail
    /// they load by pack URI must be a resource of the Models assembly, or the overlay list throws.
    /// </summary>
    public class ReadyMadeThumbnailTests
    {
        private static string BuiltIn(Type type, string name)
        {
            return (string)type.GetField(name, BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
        }

        [Fact]
        public void EveryThumbnailThePresetsAndFramesNameIsAModelsResource()
        {
            Assembly models = typeof(PrintModel).Assembly;
            string[] resources;
            using (var reader = new ResourceReader(models.GetManifestResourceStream("Solmetix.PrintShop.Models.g.resources")))
            {
                resources = reader.Cast<DictionaryEntry>().Select(e => (string)e.Key).ToArray();
            }

            var presets = new[] { BuiltIn(typeof(ReadyMadeHeadlinePositions), "POSITION_XML"), BuiltIn(typeof(ReadyMadeHeadlineProportions), "PROPORTION_XML") }
                .SelectMany(xml => XDocument.Parse(xml).Root.Elements().Select(e => "images/thumbnails/" + (string)e.Attribute("thumbnail")));
            // The frames ship in a file beside the program.
            var frames = XDocument.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "RasterImageFrames.xml"))
                .Element("RasterImageFrames").Elements("RasterImageFrameData")
                .Select(e => "images/thumbnails/rasterimageframes/" + (Guid)e.Element("Id") + ".png").ToList();

            Assert.NotEmpty(frames);
            Assert.All(presets.Concat(frames), name => Assert.Contains(name, resources));
        }
    }
}
