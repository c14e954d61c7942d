/*
 * Serves as the base for gradient brush descriptions and keeps the stops as a list of
 * GradientStopData. Subclasses fill the list through From(GradientStopCollection) when capturing a
 * brush and call CreateCollection when rebuilding one. The IsEqual here compares only the stop
 * lists, so subclasses call it after checking their own properties.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;

namespace Solmetix.Common.Data
{
    public abstract class GradientBrushData : BrushData
    {
        #region "Constructors"

        public GradientBrushData()
        {

        }

        #endregion

        #region "Public Properties"

        public List<GradientStopData> GradientStopDataList { get; set; }

        #endregion

        #region "Public Methods"

        /// <summary>
        /// Creates one GradientStop per stored entry, keeping each entry's color, offset and list
        /// order. A null list yields an empty collection rather than null.
        /// </summary>
        public GradientStopCollection CreateCollection()
        {
            GradientStopCollection collection = new GradientStopCollection();
            List<GradientStopData> dataList = GradientStopDataList;
            if (collection != null && dataList != null)
            {
                foreach (GradientStopData item in dataList)
                {
                    collection.Add(new GradientStop(item.Color, item.Offset));
                }
            }

            return collection;
        }

        /// <summary>
        /// Only the stop lists are compared here. RadialGradientBrushData checks its geometry first
        /// and then calls this method.
        /// </summary>
        public override bool IsEqual(BrushData iBrushData)
        {
            GradientBrushData data = iBrushData as GradientBrushData;
            return data != null &&
                   Compare(data.GradientStopDataList, GradientStopDataList);
        }

        /// <summary>
        /// Compares element by element in order. Two nulls are equal, one null is not, and lists of
        /// different lengths differ. For example, stops at offsets 0 then 1 do not equal the same
        /// stops listed as 1 then 0.
        /// </summary>
        public static bool Compare(List<GradientStopData> iList1, List<GradientStopData> iList2)
        {
            if (iList1 == null && iList2 == null)
            {
                return true;
            }

            if (iList1 == null || iList2 == null)
            {
                return false;
            }

            if (iList1.Count != iList2.Count)
            {
                return false;
            }

            for (int i = 0; i < iList1.Count; i++)
            {
                if (iList1[i].IsEqual(iList2[i]) == false)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Returns an empty list for a null collection, so a captured brush never ends up with a
        /// null stop list.
        /// </summary>
        static public List<GradientStopData> From(GradientStopCollection iCollection)
        {
            List<GradientStopData> dataList = new List<GradientStopData>();
            if (iCollection != null)
            {
                foreach (GradientStop stop in iCollection)
                {
                    dataList.Add(GradientStopData.From(stop));
                }
            }

            return dataList;
        }

        #endregion
    }
}
