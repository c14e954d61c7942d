/*
 * Fills a list of PageResolution values from a Print Schema print-capabilities XML stream.
 * LoadWithPageResolutions clears the list, rewinds and loads the stream, registers the "psf"
 * prefix and passes the root element to BuildResolutionsDoubleCollection. That helper scans every
 * psf:Feature named psk:PageResolution and turns each of its options' ResolutionX and ResolutionY
 * values into at most one PageResolution entry. The list is cleared before the XML is read, so a
 * load or parse failure leaves it empty rather than holding earlier entries.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Printing;
using System.Xml;

namespace Solmetix.PrintShop.ViewModels.Extensions
{
    public static class ListOfPageResolutionExtensions
    {
        #region Public Methods

        public static void LoadWithPageResolutions(this List<PageResolution> list, Stream printCapabilitiesXmlStream)
        {
            // A null stream throws before the list is touched, so any entries already in it
            // survive that case.
            if (printCapabilitiesXmlStream == null)
            {
                throw new ArgumentException("Stream argument is required!");
            }

            list.Clear();
            var doc = new XmlDocument();
            // With no resolver, no external DTDs or entities are fetched while the document loads.
            doc.XmlResolver = null;

            // Rewind the stream once more, because it might have been moved.
            printCapabilitiesXmlStream.Position = 0;
            doc.Load(printCapabilitiesXmlStream);

            XmlElement root = doc.DocumentElement;
            XmlNamespaceManager nsmgr = new XmlNamespaceManager(doc.NameTable);

            // Associate prefix "psf" with the namespace used for Print Schema framework namespace. 
            // The prefixes must match those used in the schema.
            nsmgr.AddNamespace("psf", "http://schemas.microsoft.com/windows/2003/08/printing/printschemaframework");
            BuildResolutionsDoubleCollection(list, root, nsmgr);
        }

        #endregion

        #region Helper Methods

        private static void BuildResolutionsDoubleCollection(this List<PageResolution> list, XmlElement root, XmlNamespaceManager nsmgr)
        {
            // The descendant axis also matches Feature elements nested at any depth, not only
            // direct children of the root.
            foreach (XmlNode featureNode in root.SelectNodes("descendant::psf:Feature", nsmgr))
            {
                // Only use features we're interested in. All others can be ignored.
                if (featureNode.Attributes.GetNamedItem("name").Value == "psk:PageResolution")
                {
                    // Options are matched at any depth under the PageResolution feature, and each
                    // option yields at most one entry.
                    foreach (XmlNode optionNode in featureNode.SelectNodes("descendant::psf:Option", nsmgr))
                    {
                        // If single value, use it for both x and y
                        var xValue = 0;
                        var yValue = 0;
                        // Scored properties with other names are ignored; if a name repeats, the
                        // later value wins. int.Parse throws on non-integer text, which aborts the
                        // whole load with the list partly filled.
                        foreach (XmlNode scoredPropertyNode in optionNode.SelectNodes("descendant::psf:ScoredProperty", nsmgr))
                        {
                            if (scoredPropertyNode.Attributes.GetNamedItem("name").Value == "psk:ResolutionX")
                            {
                                xValue = int.Parse(scoredPropertyNode.SelectSingleNode("psf:Value", nsmgr).InnerText);
                            }
                            else if (scoredPropertyNode.Attributes.GetNamedItem("name").Value == "psk:ResolutionY")
                            {
                                yValue = int.Parse(scoredPropertyNode.SelectSingleNode("psf:Value", nsmgr).InnerText);
                            }
                        }

                        // Example: an option with only ResolutionX = 600 gives x = 600 and y = 0,
                        // so y is copied from x below and the entry is (600, 600).
                        if (xValue == 0)
                        {
                            xValue = yValue;
                        }

                        if (yValue == 0)
                        {
                            yValue = xValue;
                        }

                        // An option with neither value, or with both values 0, adds nothing.
                        if (xValue != 0)
                        {
                            list.Add(new PageResolution(xValue, yValue));
                        }
                    }
                }
            }
        }

        #endregion
    }
}
