using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace Solmetix.Controls
{
    /// <summary>
    /// The papers the user defined, kept in a file of the catalog's paper form (PaperStocks,
    /// PaperStockList, a PaperStock element a paper). The papers are handled as their XML elements;
    /// ProjectDataController reads and writes them as PaperStock.
    /// </summary>
    public class UserPaperStockFile
    {
        private readonly string _path;

        public UserPaperStockFile(string path)
        {
            _path = path;
        }

        /// <summary>
        /// The papers kept for the project type, in the order they were added; none without a file.
        /// </summary>
        public List<XElement> Read(Guid projectTypeId)
        {
            return Papers(Load()).Where(paper => (Guid)paper.Element("AssocProjectTypeId") == projectTypeId).ToList();
        }

        public void Add(XElement paper)
        {
            XDocument document = Load();
            document.Root.Element("PaperStockList").Add(paper);
            Directory.CreateDirectory(Path.GetDirectoryName(_path));
            document.Save(_path);
        }

        public void Remove(Guid id)
        {
            XDocument document = Load();
            Papers(document).Where(paper => (Guid)paper.Element("Id") == id).Remove();
            document.Save(_path);
        }

        private XDocument Load()
        {
            return File.Exists(_path) ? XDocument.Load(_path) : new XDocument(new XElement("PaperStocks", new XElement("PaperStockList")));
        }

        private static IEnumerable<XElement> Papers(XDocument document)
        {
            return document.Root.Element("PaperStockList").Elements("PaperStock");
        }
    }
}
