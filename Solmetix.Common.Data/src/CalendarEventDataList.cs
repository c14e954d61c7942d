/*
 * Holds the calendar entries for individual days and lets you deep-copy them or merge them. The
 * copy constructor clones each entry through its own Copy method. Merge matches each incoming
 * entry to an existing one by calendar day through FindDate. On a match it appends the incoming
 * flow document's blocks and fills in a missing background; without a match it adds a copy.
 * Entries added earlier in a Merge can be matched by later ones, so two incoming entries for one
 * new day end up merged into a single entry.
 */
using System;
using System.Collections.Generic;
using System.Windows.Documents;
using Solmetix.Common.Utilities;

namespace Solmetix.Common.Data
{
    public class CalendarEventDataList : List<CalendarEventData>
    {
        #region Properties
        public BrushData PrevMonthBackground { get; set; }
        public BrushData NextMonthBackground { get; set; }
        #endregion
        #region Construction
        /// <summary>
        /// Constructor
        /// </summary>
        public CalendarEventDataList()
        {
        }
        /// <summary>
        /// Constructor
        /// </summary>
        public CalendarEventDataList(CalendarEventDataList iList)
        {
            // A null source list leaves this list empty.
            this.Copy(iList);
        }
        /// <summary>
        /// Copy
        /// </summary>
        protected void Copy(CalendarEventDataList iList)
        {
            if (iList != null)
            {
                foreach (CalendarEventData data in iList)
                {
                    // Entries whose Copy returns null are dropped, so this list can be shorter
                    // than the source.
                    CalendarEventData copy = data.Copy();
                    if (copy != null)
                        this.Add(copy);
                }
            }
        }
        #endregion
        #region Merge
        /// <summary>
        /// Merge
        /// </summary>
        public void Merge(CalendarEventDataList list)
        {
            // The incoming list must be non-null, since it is enumerated directly.
            foreach (CalendarEventData data in list)
            {
                // Find date
                CalendarEventData found = this.FindDate(data.Date);
                if (found != null)
                {
                    // Only runs when the incoming entry has flow content to add; the merged text
                    // follows the existing text.
                    if (data.FlowDocumentData != null && data.FlowDocumentData.Length > 0)
                    {
                        // Load found flow document
                        FlowDocument foundFlow = new FlowDocument();
                        foundFlow.LoadFromByteArray(found.FlowDocumentData);

                        // Load new flow document
                        FlowDocument newFlow = new FlowDocument();
                        newFlow.FontFamily = foundFlow.FontFamily;
                        newFlow.FontSize = foundFlow.FontSize;
                        newFlow.FontStyle = foundFlow.FontStyle;
                        newFlow.FontWeight = foundFlow.FontWeight;
                        newFlow.Foreground = foundFlow.Foreground;
                        newFlow.LoadFromByteArray(data.FlowDocumentData);

                        // Move blocks
                        List<Block> blocks = new List<Block>(newFlow.Blocks);
                        foundFlow.Blocks.AddRange(blocks);
                        // The merged document is stored back as bytes, because entries keep their
                        // text as serialized flow data.
                        found.FlowDocumentData = foundFlow.ToByteArray();
                    }
                    // An existing background always wins; the incoming one only fills a gap.
                    if (found.Background == null && data.Background != null)
                        found.Background = data.Background;
                }
                else
                {
                    // Add new entry
                    this.Add(data.Copy());
                }
            }
        }

        /// <summary>
        /// Scans the list in order and returns the first entry that
        /// DateTimeHelper.CompareYearMonthDay reports as equal (0), or null when there is none.
        /// </summary>
        public CalendarEventData FindDate(DateTime iDate)
        {
            foreach (CalendarEventData data in this)
            {
                if (DateTimeHelper.CompareYearMonthDay(data.Date, iDate) == 0)
                    return data;
            }

            return null;
        }
        #endregion
    }
}
