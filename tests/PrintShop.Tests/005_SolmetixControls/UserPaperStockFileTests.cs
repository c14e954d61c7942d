using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Solmetix.Controls;
using Xunit;

namespace PrintShop.Tests.Controls
{
    /// <summary>
    /// The papers the user defined, in their file of the catalog's paper form. PaperStock holds a
    /// WPF image field and doesn't load under Mono, so the papers are given as their XML.
    /// </summary>
    public class UserPaperStockFileTests
    {
        private static XElement Paper(Guid id, Guid projectTypeId)
        {
            return new XElement("PaperStock", new XElement("Id", id), new XElement("AssocProjectTypeId", projectTypeId));
        }

        [Fact]
        public void PapersAreKeptForTheirProjectTypeUntilRemoved()
        {
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            string path = Path.Combine(folder, "PaperStocks.xml");
            Guid sign = Guid.NewGuid(), calendar = Guid.NewGuid(), first = Guid.NewGuid(), second = Guid.NewGuid();
            try
            {
                var file = new UserPaperStockFile(path);
                Assert.Empty(file.Read(sign));

                file.Add(Paper(first, sign));
                file.Add(Paper(Guid.NewGuid(), calendar));
                file.Add(Paper(second, sign));
                file.Remove(first);

                var reread = new UserPaperStockFile(path);
                Assert.Equal(new[] { second }, reread.Read(sign).Select(paper => (Guid)paper.Element("Id")));
                Assert.Single(reread.Read(calendar));
                Assert.Equal(2, XDocument.Load(path).Elements("PaperStocks").Elements("PaperStockList").Elements("PaperStock").Count());
            }
            finally
            {
                if (Directory.Exists(folder))
                {
                    Directory.Delete(folder, true);
                }
            }
        }
    }
}
