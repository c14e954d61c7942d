/*
 * Turns one XML text record of a page layout into a FlowTextData design element that holds a WPF
 * FlowDocument. ReadFromXml fills the placement and effect fields through base-class readers, then
 * resolves text chains. Records that share a first linked record id get one controller Guid from a
 * dictionary the caller owns. The chain head takes in every member's section content, and the
 * other members load with no text. ReadDocumentFromXml then has LoadDocumentFromXml parse the
 * record's inner XAML, takes padding from ReadPagePaddingFromXml, and applies line height and
 * caps. When parsing a page, pass the same record list, wrap list and dictionary to every call so
 * that chains share that state.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Globalization;
using System.Windows.Documents;
using System.Windows;
using System.Windows.Media;
using System.Xml;
using System.Xml.Serialization;
using System.Xml.Linq;

using Solmetix.Common.Utilities;

#endregion

namespace Solmetix.Common.Data
{
    /// <summary>
    /// Contains flow text properties
    /// </summary>
    public class FlowTextData : DesignElementData
    {
        /// <summary>
        /// Every record of one text chain gets the same value, which ties the boxes to one flow of
        /// text; a record that is not linked gets a fresh Guid.
        /// </summary>
        protected Guid  _controllerId;
        protected FlowDocument _doc;
        protected byte[] _docBytes;
        /// <summary>
        /// Position of this box in its chain, taken from the link_index attribute; 0 marks the
        /// head, which receives the text of the whole chain.
        /// </summary>
        protected int _chainIndex = 0;
        protected Color _background;

        private static readonly double PIXELS_PER_1800TH_OF_AN_INCH = 1.0 / 1800.0 * 96.0;
        private static readonly double PIXELS_PER_INCH = 96.0;
        private static readonly double PIXELS_PER_POINT = PIXELS_PER_INCH / 72.0;

        #region Lingo constant string names

        private static readonly string BACKGROUND_ATTRIBUTE = "Background";
        private static readonly string BACKGROUND_GRADIENT_ATTRIBUTE = "BackgroundGradient";
        private static readonly string WRAP_TEXT_ATTRIBUTE = "WrapText";
        private static readonly string LINK_INDEX_ATTRIBUTE = "link_index";
        private static readonly string FIRST_LINKED_RECORD_ID_ATTRIBUTE = "first_linked_record_id";
        /// <summary>
        /// Written as {namespace}localname so it converts to an XName that matches a Section
        /// element in the WPF presentation namespace inside a record.
        /// </summary>
        private static readonly string SECTION_ELEMENT = "{http://schemas.microsoft.com/winfx/2006/xaml/presentation}Section";
        private static readonly string LINE_HEIGHT_ATTRIBUTE = "LineHeight";
        private static readonly string CAPS_ATTRIBUTE = "CAPS";

        private static readonly string LEFT_MARGIN_ATTRIBUTE = "LeftMargin";
        private static readonly string TOP_MARGIN_ATTRIBUTE = "TopMargin";
        private static readonly string RIGHT_MARGIN_ATTRIBUTE = "RightMargin";
        private static readonly string BOTTOM_MARGIN_ATTRIBUTE = "BottomMargin";

        #endregion Lingo constant string names

        #region Constructors

        public FlowTextData() : base()
        {
        }

        /// <summary>
        /// Document and FlowDocumentBytes are assigned by reference, so the copy and the source
        /// share the same FlowDocument and byte array.
        /// </summary>
        public FlowTextData(FlowTextData data)
            : base(data)
        {
            ControllerId = data.ControllerId;
            Document = data.Document;
            FlowDocumentBytes = data.FlowDocumentBytes;
            Index = data.Index;
        }

        #endregion Constructors

        #region static Methods

        public override DesignElementData Copy()
        {
            return new FlowTextData(this);
        }

        public Guid ControllerId
        {
            get { return _controllerId; }
            set { _controllerId = value; }
        }

        /// <summary>
        /// Kept out of XML serialization; FlowDocumentBytes is the member XmlSerializer writes for
        /// the text content.
        /// </summary>
        [XmlIgnore]
        public FlowDocument Document
        {
            get { return _doc; }
            set { _doc = value; }
        }

        public byte[] FlowDocumentBytes
        {
            get { return _docBytes; }
            set { _docBytes = value; }
        }

        [XmlIgnore]
        public int Index
        {
            get { return _chainIndex; }
            set { _chainIndex = value; }
        }

        [XmlIgnore]
        public Color Background
        {
            get { return _background; }
            set { _background = value; }
        }

        #endregion static Methods
        
        #region Methods

        /// <summary>
        /// Treats the record as the only member of its own chain and uses throwaway collections.
        /// Wrap status is therefore not returned, and a controller Guid is never shared with other
        /// calls.
        /// </summary>
        public static FlowTextData ReadFromXml(XElement textRecord, Size pageSize)
        {
            return ReadFromXml(textRecord, new List<XElement> { textRecord }, pageSize,
                new List<FlowTextData>(), new Dictionary<int, Guid>());
        }

        /// <summary>
        /// textRecords should hold every record on the page so chain members can be found;
        /// wrappedTextBoxes and the id-to-Guid dictionary are filled here and carry state across
        /// calls.
        /// </summary>
        public static FlowTextData ReadFromXml(XElement textRecord,
            IEnumerable<XElement> textRecords, Size pageSize,
            List<FlowTextData> wrappedTextBoxes,
            Dictionary<int, Guid> linkedText23_IdToFlowControllerGuid)
        {
            FlowTextData data = new FlowTextData();
            data.Page = ReadPageFromXml(textRecord);
            data.ZOrder = ReadZOrderFromXml(textRecord);

            bool flipHorizontal, flipVertical;
            double x, y, width, height;
            ReadPositionAndSizeFromXml(textRecord, pageSize, out x, out y,
                out width, out height, out flipHorizontal, out flipVertical);

            data.X = x;
            data.Y = y;
            data.Size = new Size(width, height);

            data.EffectData = ReadEffectDataFromXml(textRecord);
            data.Rotation = ReadRotationFromXml(textRecord);
            data.ElementFrameData = ReadFrameDataFromXml(textRecord);

            // Background defaults to Transparent when the record has no usable Background
            // attribute.
            data.Background = textRecord.Attribute(BACKGROUND_ATTRIBUTE).ToColorOrDefault(Colors.Transparent).Value;

            bool wrapText = textRecord.Attribute(WRAP_TEXT_ATTRIBUTE).ToBoolOrDefault(false).Value;

            // Wrapping text boxes are only collected in the caller's list here; this method does
            // nothing else with them.
            if (wrapText)
            {
                wrappedTextBoxes.Add(data);
            }

            int linkIndex = textRecord.Attribute(LINK_INDEX_ATTRIBUTE).ToInt32OrDefault(0).Value;

            // An id of 0, which is also the value when the attribute is missing, means the record
            // belongs to no chain.
            int firstLinkedRecordId = textRecord.Attribute(FIRST_LINKED_RECORD_ID_ATTRIBUTE).ToInt32OrDefault(0).Value;

            bool ignoreText = false;
            Guid controllerId;

            if (firstLinkedRecordId != 0)
            {
                if (linkIndex == 0)
                {
                    // The current record is matched too when it is in textRecords, so the head's
                    // own content comes first because its link index is 0.
                    var linkedRecords =
                        textRecords.Where(rel => rel.Attribute(FIRST_LINKED_RECORD_ID_ATTRIBUTE).ToInt32OrDefault(0).Value == firstLinkedRecordId)
                                   .OrderBy(rel => rel.Attribute(LINK_INDEX_ATTRIBUTE).ToInt32OrDefault(0).Value);

                    // Filled before ReplaceAll runs, so the head's own section children are
                    // captured before they are replaced.
                    var lrcValues = new List<XElement>();

                    foreach (XElement thisRec in linkedRecords)
                    {
                        XElement sectionElement =
                            thisRec.Elements(SECTION_ELEMENT)
                                   .FirstOrDefault();

                        if (sectionElement != null)
                        {
                            lrcValues.AddRange(sectionElement.Elements());
                        }
                    }

                    var mySectElement =
                        textRecord.Elements(SECTION_ELEMENT)
                                  .FirstOrDefault();

                    if (mySectElement != null)
                    {
                        // This changes the caller's XElement in place, and it has to happen before
                        // ReadDocumentFromXml below. Example: records with link indexes 0, 1 and 2
                        // hold paragraphs A, B and C; the head's section ends up holding A, B and
                        // C in that order.
                        mySectElement.ReplaceAll(lrcValues);
                    }
                }
                else
                {
                    // Members after the head still load their markup, but with the text cleared,
                    // so the chain's text appears only once, through the head.
                    ignoreText = true;
                }

                // The first record seen for a chain creates the Guid; every later record with the
                // same first linked id reuses it, whatever their order.
                if (!linkedText23_IdToFlowControllerGuid.TryGetValue(firstLinkedRecordId, out controllerId))
                {
                    controllerId = Guid.NewGuid();
                    linkedText23_IdToFlowControllerGuid.Add(firstLinkedRecordId, controllerId);
                }
            }
            else
            {
                controllerId = Guid.NewGuid();
            }

            data.ControllerId = controllerId;
            data.Index = linkIndex;

            data.Document = ReadDocumentFromXml(textRecord, ignoreText);

            // Each flipped axis becomes a -1 scale factor; for example, a horizontal flip alone
            // gives Scaling (-1, 1). With no flip, Scaling is left as the base class set it.
            if (flipHorizontal || flipVertical)
            {
                Point flipFactor = new Point(1, 1);

                if (flipHorizontal)
                {
                    flipFactor.X = -1;
                }

                if (flipVertical)
                {
                    flipFactor.Y = -1;
                }
                data.Scaling = flipFactor;
            }

            return data;
        }

        /// <summary>
        /// Loads the content first, then sets padding, then applies line height and caps to the
        /// loaded blocks; these steps need the document to exist already.
        /// </summary>
        private static FlowDocument ReadDocumentFromXml(XElement textRecord, bool ignoreText = false)
        {
            FlowDocument doc = LoadDocumentFromXml(textRecord, ignoreText);

            doc.PagePadding = ReadPagePaddingFromXml(textRecord);

            // -1.0 stands for a missing LineHeight attribute, and in that case the blocks keep
            // their own line height.
            double lineHeight = textRecord.Attribute(LINE_HEIGHT_ATTRIBUTE).ToDoubleOrDefault(-1.0).Value;
            double caps = textRecord.Attribute(CAPS_ATTRIBUTE).ToDoubleOrDefault(0.0).Value;

            // Only the document's top-level blocks are walked. Caps apply to paragraph inlines
            // only, while line height applies to every top-level block.
            for (Block b = doc.Blocks.FirstBlock; b != null; b = b.NextBlock)
            {
                double? blockFontSize = null;
                var paragraph = b as Paragraph;
                if (paragraph != null)
                {
                    for (Inline run = paragraph.Inlines.FirstInline; run != null; run = run.NextInline)
                    {
                        blockFontSize = blockFontSize.HasValue ? Math.Max(blockFontSize.Value, run.FontSize) : run.FontSize;

                        var inlineRun = run as Run;
                        if (inlineRun != null)
                        {
                            // CAPS values 1 and 3 upper-case each run and 2 lower-cases it; any
                            // other value, including the default 0, leaves the text unchanged.
                            if (caps == 1 || caps == 3)
                            {
                                inlineRun.Text = inlineRun.Text.ToUpper();
                            }
                            else if (caps == 2)
                            {
                                inlineRun.Text = inlineRun.Text.ToLower();
                            }
                        }
                    }
                }

                if (lineHeight != -1.0)
                {
                    b.LineHeight = lineHeight;
                }
            }

            return doc;
        }

        /// <summary>
        /// A margin attribute that is missing or cannot be parsed becomes 0. Parsing uses the
        /// invariant culture and allows thousands separators, so "1,200" reads as 1200.
        /// </summary>
        private static Thickness ReadPagePaddingFromXml(XElement textRecord)
        {
            double leftMargin;
            if (!double.TryParse(textRecord.Attribute(LEFT_MARGIN_ATTRIBUTE).ToStringOrDefault(""), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out leftMargin))
            {
                leftMargin = 0.0;
            }

            double topMargin;
            if (!double.TryParse(textRecord.Attribute(TOP_MARGIN_ATTRIBUTE).ToStringOrDefault(""), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out topMargin))
            {
                topMargin = 0.0;
            }

            double rightMargin;
            if (!double.TryParse(textRecord.Attribute(RIGHT_MARGIN_ATTRIBUTE).ToStringOrDefault(""), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out rightMargin))
            {
                rightMargin = 0.0;
            }

            double bottomMargin;
            if (!double.TryParse(textRecord.Attribute(BOTTOM_MARGIN_ATTRIBUTE).ToStringOrDefault(""), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out bottomMargin))
            {
                bottomMargin = 0.0;
            }

            // Example: margins 2, 5, 0 and 3 all become 5. When no margin is positive, the values
            // are kept as parsed, negatives included.
            if (leftMargin > 0.0 || topMargin > 0.0 || rightMargin > 0.0 || bottomMargin > 0.0)
            {
                // The flash app pre-days honors each margins, but our renderer doesn't, so stretch each margin to be as large as the largest one
                double maxMargin = Math.Max(leftMargin, topMargin);
                maxMargin = Math.Max(maxMargin, rightMargin);
                maxMargin = Math.Max(maxMargin, bottomMargin);

                bottomMargin = rightMargin = leftMargin = topMargin = maxMargin;
            }

            return new Thickness(leftMargin, topMargin, rightMargin, bottomMargin);
        }

        /// <summary>
        /// Returns an empty document when the record has no child markup or when loading fails.
        /// </summary>
        private static FlowDocument LoadDocumentFromXml(XElement textRecord, bool ignoreText = false)
        {
            FlowDocument doc = new FlowDocument();
            
            using (XmlReader reader = textRecord.CreateReader())
            {
                reader.MoveToContent();

                // Takes the markup of the record's children, not the record element itself; if
                // that is empty or only whitespace, nothing is loaded.
                string docElementsXml = reader.ReadInnerXml();

                if (!string.IsNullOrWhiteSpace(docElementsXml))
                {
                    TextRange textRange = new TextRange(doc.ContentStart, doc.ContentEnd);

                    // UTF-8 encoding keeps any non-ASCII character in the markup intact.
                    using (MemoryStream stream = new MemoryStream(new UTF8Encoding().GetBytes(docElementsXml)))
                    {
                        // Any exception from loading or from the fix-ups below is swallowed, so
                        // the caller gets whatever the document held at that point.
                        try
                        {
                            textRange.Load(stream, DataFormats.Xaml);

                            if (ignoreText)
                            {
                                // Clears all loaded text; this is how chain members after the head
                                // end up without text of their own.
                                textRange.Text = string.Empty;
                            }

                            if (textRange.Text != null)
                            {
                                // Only text runs are visited; the entity replacements turn literal
                                // sequences such as "&amp;" left in older files back into the
                                // characters they stood for.
                                for (TextPointer tp = doc.ContentStart; tp != null; tp = tp.GetNextContextPosition(LogicalDirection.Forward))
                                {
                                    // The loop moves from one context change to the next through
                                    // the whole document; only positions just before a text run
                                    // lead to a replacement.
                                    if (tp.GetPointerContext(LogicalDirection.Forward) == TextPointerContext.Text)
                                    {
                                        // these replaces are done for backwards compatibility with 2.3. Previously these were necessary because the flash app was
                                        // writing out and reading in XML directly instead of using WPF to serialize and deserialize XAML
                                        Run run = tp.Parent as Run;
                                        if (run != null)
                                        {
                                            // The order matters: "&amp;" is undone first, so text
                                            // that was escaped twice, such as "&amp;lt;", ends as
                                            // "<" rather than "&lt;".
                                            run.Text = run.Text.Replace("&amp;", "&")
                                                               .Replace("&quot;", "\"")
                                                               .Replace("&gt;", ">")
                                                               .Replace("&lt;", "<")
                                                               .Replace("&apos;", "'");
                                        }
                                    }
                                }
                            }
                        }
                        catch
                        {
                        }
                    }
                }
            }

            return doc;
        }
        #endregion Methods
    }
}
