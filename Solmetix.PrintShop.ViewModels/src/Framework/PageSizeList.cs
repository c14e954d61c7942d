using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Printing;
using System.Xml;

namespace Solmetix.PrintShop.ViewModels.Framework
{
    /// <summary>
    /// Collection of PageSize instances
    /// </summary>
    /// <remarks>
    /// The intention of this class is to provide a platform independent, deterministic,
    /// list of page sizes.
    /// </remarks>
    public class PageSizeList : IEnumerable<PageSize>
    {
        #region PageSizes (private)
        /// <summary>
        /// Kept sorted by Load through PageSize's own ordering; the indexer setter can replace
        /// entries without re-sorting.
        /// </summary>
        List<PageSize> _pageSizes;
        #endregion PageSizes (private)

        /// <summary>
        /// Initializes a new instance of the PageSizeList class.
        /// </summary>
        public PageSizeList()
        {
            _pageSizes = new List<PageSize>();
        }

        /// <summary>
        /// Load the list of page sizes from the provided print capabilities stream.
        /// </summary>
        /// <param name="stream">Stream containing the print capabilities.</param>
        /// <returns></returns>
        public void Load(Stream stream)
        {
            if (stream == null)
            {
                // A null stream is rejected before the existing list is cleared, so the old
                // contents survive this failure.
                throw new ArgumentException("Stream argument is required!");
            }

            // Clearing first means a stream that fails to parse leaves the list empty rather than
            // holding the previous printer's sizes.
            _pageSizes.Clear();

            var document = new XmlDocument();
            // With no resolver, external DTDs and entities in the capabilities document are never
            // fetched.
            document.XmlResolver = null;
            document.Load(stream);
            var root = document.DocumentElement;

            var nsmgr = new XmlNamespaceManager(document.NameTable);
            // The psf prefix must be registered here because every XPath below selects
            // psf-qualified elements.
            nsmgr.AddNamespace("psf", "http://schemas.microsoft.com/windows/2003/08/printing/printschemaframework");

            BuildPageSizeList(root, nsmgr);
        }

        private void BuildPageSizeList(XmlElement root, XmlNamespaceManager nsmgr)
        {
            // Note: If the printer does not support StandardWidth/Height, we can distinguish between
            //  paper sizes via the Width and Height values in the "DisplayName" and retrieve the
            //  PageMediaSizeName from the Name attribute.
            var xPath = "descendant::psf:Feature";

            // Iterate the nodes in the Features
            foreach (XmlNode node in root.SelectNodes(xPath, nsmgr))
            {
                // Locate the mediasize feature
                if (node.Attributes.GetNamedItem("name").Value == "psk:PageMediaSize")
                {
                    // Only options under the first PageMediaSize feature are read; the break below
                    // stops at that feature.
                    xPath = "descendant::psf:Option";

                    // Iterate the options for the mediasize
                    foreach (XmlNode option in node.SelectNodes(xPath, nsmgr))
                    {
                        // Options whose name is not a known PageMediaSizeName come back null and
                        // are dropped.
                        PageSize pageSize = BuildPageSize(nsmgr, option);

                        if (pageSize != null)
                        {
                            _pageSizes.Add(pageSize);
                        }
                    }

                    // Order the page size list
                    _pageSizes.Sort();

                    // Any later PageMediaSize feature is ignored, so options are never added
                    // twice.
                    break;
                }
            }
        }

        private PageSize BuildPageSize(XmlNamespaceManager nsmgr, XmlNode option)
        {
            PageSize pageSize = null;

            // Parsing the name first lets unknown sizes skip the width, height and display-name
            // lookups entirely.
            PageMediaSizeName pageMediaSizeName = GetPageMediaSizeName(option);

            // ReSharper disable CompareOfFloatsByEqualityOperator
            if (pageMediaSizeName != PageMediaSizeName.Unknown)
            {
                double width;
                double height;

                // Width and height stay 0.0 when the option has no usable size values, and such
                // sizes are still added.
                GetWidthAndHeight(nsmgr, option, out width, out height);
                string displayName = GetDisplayName(nsmgr, option);

                pageSize = new PageSize(pageMediaSizeName, width, height, displayName);
            }
            // ReSharper restore CompareOfFloatsByEqualityOperator

            return pageSize;
        }

        /// <summary>
        /// Takes the first Value under the first Property of the option; an option with neither
        /// throws NullReferenceException.
        /// </summary>
        private static string GetDisplayName(XmlNamespaceManager nsmgr, XmlNode option)
        {
            // Find the 'Property' node. The 'DisplayName' value is found in the 
            //  child node with the name attribute of 'psk:DisplayName'.

            XmlNode property = option.SelectSingleNode("descendant::psf:Property", nsmgr);
            // Any Value under the Property is accepted, whatever its name attribute.
            var value = property.SelectSingleNode("descendant::psf:Value", nsmgr);
            
            return value.InnerText;
        }

        private static void GetWidthAndHeight(XmlNamespaceManager nsmgr, XmlNode option, out double width, out double height)
        {
            // Zero is the result for either dimension when its property is absent, has no Value,
            // or fails to parse.
            width = 0.0;
            height = 0.0;

            string xPath = "descendant::psf:ScoredProperty";

            // Loop over the properties to find the 'StandardMediaWidth' and 'StandardMedialHeight'
            //  values. If they do not exist or empty, we must set the width and height to zero.
            foreach (XmlNode scoredProperty in option.SelectNodes(xPath, nsmgr))
            {
                // Every ScoredProperty is assumed to carry a name attribute; one without it
                // throws.
                string name = scoredProperty.Attributes.GetNamedItem("name").Value;
                XmlNode value = scoredProperty.SelectSingleNode("descendant::psf:Value", nsmgr);

                if (value == null)
                {
                    continue;
                }

                if (name == "psk:MediaSizeWidth")
                {
                    // The value is in microns, converted to 96-per-inch units. For example 210000
                    // becomes 21 cm, 8.27 in, about 793.7.
                    if (Double.TryParse(value.InnerText, out width))
                    {
                        // Convert to centimeters using the provided units
                        width = width / 10000.0;
                        // Convert to inches from centimeters
                        width = width / 2.54;
                        // Convert to 96 DPI from inches
                        width = width * 96.0;
                    }
                }
                else if (name == "psk:MediaSizeHeight")
                {
                    // Same conversion as width: 297000 becomes 29.7 cm, 11.69 in, about 1122.5.
                    if (Double.TryParse(value.InnerText, out height))
                    {
                        // Convert to centimeters using the provided units
                        height = height / 10000.0;
                        // Convert to inches from centimeters
                        height = height / 2.54;
                        // Convert to 96 DPI from inches
                        height = height * 96.0;
                    }
                }
            }
        }

        private static PageMediaSizeName GetPageMediaSizeName(XmlNode option)
        {
            string value = option.Attributes.GetNamedItem("name").Value;
            // Both prefixes are stripped so the bare name can match a PageMediaSizeName member.
            value = value.StartsWith("psk:") ? value.Substring(4) : value; // remove psk: prefix if exists
            value = value.StartsWith("ns0000:") ? value.Substring(7) : value; // remove ns0000: prefix if exists

            var mediaSizeName = PageMediaSizeName.Unknown;

            // The parse ignores case; on failure TryParse sets the default enum value, and the
            // result is Unknown only if that value is Unknown.
            Enum.TryParse(value, true, out mediaSizeName);

            return mediaSizeName;
        }

        #region IEnumerable Members

        System.Collections.IEnumerator IEnumerable.GetEnumerator()
        {
            return _pageSizes.GetEnumerator();
        }

        #endregion IEnumerable Members

        #region IEnumerable<PageSize> Members

        IEnumerator<PageSize> IEnumerable<PageSize>.GetEnumerator()
        {
            return _pageSizes.GetEnumerator();
        }

        #endregion IEnumerable<PageSize> Members

        /// <summary>
        /// Get or set the page size record at the specified index.
        /// </summary>
        public PageSize this[int index]
        {
            get
            {
                return _pageSizes[index];
            }
            set
            {
                _pageSizes[index] = value;
            }
        }

        /// <summary>
        /// Get the number of page sizes.
        /// </summary>
        public int Count
        {
            get { return _pageSizes.Count; }
        }
    }
}
