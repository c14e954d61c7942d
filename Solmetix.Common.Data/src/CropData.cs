/*
 * Carries crop settings (geometry strings, bounds, crop type and three rotation values) as public
 * properties so that XmlSerializer can round-trip them. ToString writes the instance as XML text
 * and Create reads such text back, so the two form a pair for storing crop settings as a string.
 * The ICropData constructor and Clone copy every property one for one.
 */
using System.IO;
using System.Runtime;
using System.Text;
using System.Windows;
using System.Xml.Serialization;

namespace Solmetix.Common.Data
{
    /// <summary>
    /// A class for serialisation of crop data, all fields are public to be portable
    /// </summary>
    public class CropData : ICropData
    {
        public string ActualGeometry { get; set; }
        public Rect PathBounds { get; set; }
        public string SourceGeometry { get; set; }
        public CropType CropType { get; set; }
        public string ShapeData { get; set; }
        public  double Rotation { get; set; }
        public double ImageRotation { get; set; }
        public double ViewportRotation { get; set; }

        public CropData()
        {

        }

        /// <summary>
        /// Copies all eight properties from any ICropData implementation. A null argument throws
        /// NullReferenceException on the first property read.
        /// </summary>
        public CropData(ICropData cropData)
        {
            ActualGeometry = cropData.ActualGeometry;
            PathBounds = cropData.PathBounds;
            CropType = cropData.CropType;
            ShapeData = cropData.ShapeData;
            Rotation = cropData.Rotation;
            ViewportRotation = cropData.ViewportRotation;
            SourceGeometry = cropData.SourceGeometry;
            ImageRotation = cropData.ImageRotation;
        }

        /// <summary>
        /// The serializer is built for the runtime type, and the result is the full XML document
        /// text rather than a short readable description.
        /// </summary>
        public override string ToString()
        {
            var xmlSerialiser = new XmlSerializer(GetType());
            var sb = new StringBuilder();
            using (var writer = new StringWriter(sb))
            {
                xmlSerialiser.Serialize(writer, this);

                return sb.ToString();
            }
        }

        /// <summary>
        /// Creates a class instance from the string.
        /// </summary>
        /// <param name="cropDataXml"></param>
        /// <returns>If the object cannot be created null is returned.</returns>
        public static CropData Create(string cropDataXml)
        {
            // Blank or whitespace input returns null straight away. Malformed XML, or XML whose
            // root element doesn't match CropData, throws inside Deserialize, lands in the empty
            // catch and also returns null, so callers only need a null check.
            if (!string.IsNullOrWhiteSpace(cropDataXml))
            {
                try
                {
                    var xmlSerialiser = new XmlSerializer(typeof(CropData));
                    using (var reader = new StringReader(cropDataXml))
                    {
                        return xmlSerialiser.Deserialize(reader) as CropData;
                    }
                }
                catch
                {
                }
            }

            return null;
        }

        /// <summary>
        /// Goes through the copying constructor. The copied values are strings, enums, doubles and
        /// a Rect struct, so the clone shares no mutable state with the original.
        /// </summary>
        public CropData Clone()
        {
            return new CropData(this);
        }
    }
}
