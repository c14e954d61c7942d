/*
 * Holds one calendar entry as a date, an optional background and formatted content stored as a
 * serialized FlowDocument byte array. Plain text given to Text, or to the two-argument
 * constructor, becomes a centred FlowDocument and is serialized into FlowDocumentData.
 */
using System;
using Solmetix.Common.Data;
using System.Windows.Documents;
using Solmetix.Common.Utilities;
using System.Windows;

namespace Solmetix.Common.Data
{
    public class CalendarEventData
    {
        public CalendarEventData() { }

        public CalendarEventData(DateTime iDate, string iText)
        {
            Date = iDate;
            Text = iText;
        }

        public BrushData Background
        { get; set; }

        public DateTime Date
        { get; set; }

        public byte[] FlowDocumentData
        {
            get;
            set;
        }

        /// <summary>
        /// Text only writes: the getter returns null, and the content is kept in FlowDocumentData.
        /// </summary>
        public string Text
        {
            get { return null; }
            set
            {
                // Null, empty or whitespace text leaves FlowDocumentData as it was.
                if (!string.IsNullOrWhiteSpace(value))
                {
                    FlowDocument document = new FlowDocument();
                    document.TextAlignment = TextAlignment.Center;

                    TextPointer docStart = document.ContentStart;
                    TextPointer docEnd = document.ContentEnd;
                    TextRange range = new TextRange(docStart, docEnd);
                    range.Text = value;

                    FlowDocumentData = document.ToByteArray();
                }
            }
        }

        public CalendarEventData Copy()
        {
            // The byte array is assigned by reference, so the copy and this instance share the
            // same array.
            return new CalendarEventData() { Date = this.Date, FlowDocumentData = this.FlowDocumentData, Background = this.Background };
        }
    }
}
