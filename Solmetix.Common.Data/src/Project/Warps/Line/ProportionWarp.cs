using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using System.Collections;
using Solmetix.Common.Utilities.Headline;
using Solmetix.Common.Utilities;

namespace Solmetix.Common.Data.Project.Warps.Line
{
    /// <summary>
    /// Caps the Width/Height ratio of each visual (by line)
    /// to a specified ratio ie. 1 (aspect ratio)
    /// </summary>
    public class ProportionWarp : LineWarp, ILineWarp
    {
        private ObservableCollection<double> _lineProportions = new ObservableCollection<double>();

        public ObservableCollection<double> LineProportions
        {
            get { return _lineProportions; }
            set
            {
                // Copies the incoming values, so later changes to the caller's collection do not
                // affect this warp.
                _lineProportions = new ObservableCollection<double>(value);
            }
        }

        /// <summary>
        /// Scales each line by its share of the total proportion, then moves the lines so they
        /// stack.
        /// </summary>
        public override void Apply(IList<HeadlineTextLineInfo> textLineGeometryInfo)
        {
            if (LineProportions.Count < 2)
            {
                return;
            }

            // If we have zero or one line with this warp, we skip it so we don't have to handle exceptions
            if (textLineGeometryInfo.Count < 2) return;

            // A short list is padded with its last value. For example, proportions [1, 2] over 3
            // lines become [1, 2, 2], with a total of 5.
            var proportionList = new List<double>(LineProportions.Take(textLineGeometryInfo.Count));

            // populate proportionList so that we don't get index out of range exceptions
            // fill in previously set values for proportionList with the last element
            while (proportionList.Count < textLineGeometryInfo.Count)
            {
                proportionList.Add(proportionList.Last());
            }

            double proportionTotal = proportionList.Take(textLineGeometryInfo.Count).Sum();

            double top = 0.0;
            double scaledTop = 0.0;
            for (int i = 0; i < textLineGeometryInfo.Count; i++)
            {
                // With [1, 2, 2] and 3 lines, the scales are 0.6, 1.2 and 1.2.
                double scale = CalculateScale(proportionList[i], proportionTotal, textLineGeometryInfo.Count);
                double height = textLineGeometryInfo[i].Size.Height;
                double translateY = CalculateShiftY(top, i, height, scale) + (scaledTop - top);

                GeometryHelpers.ScaleAndTranslatePathGeometryList(textLineGeometryInfo[i], scale, 0.0, translateY);

                // move to next top in path/textLineList
                top = top + height;
                scaledTop = scaledTop + scale * height;
            }
        }

        /// <summary>
        /// Calculates the appropriate scale given the proportion for the given textLine list count(all items in the collection)
        /// </summary>
        /// <param name="proportion">The proportion of the current line</param>
        /// <param name="totalProportion">The sum of the proportions of all lines</param>
        /// <param name="lineCount">The number of lines</param>
        /// <returns></returns>
        private double CalculateScale(double proportion, double totalProportion, int lineCount)
        {
            // This is the line's share multiplied by the line count, so equal proportions give a
            // scale of 1. For example, [1, 3] over 2 lines gives 0.5 and 1.5.
            double scale = (lineCount * proportion) / totalProportion;
            return scale;   
        }

        /// <summary>
        /// Shift the Y axis to undo the move of the line's top caused by scaling
        /// </summary>
        /// <param name="top">The Y position, in pixels, of the top of the current line</param>
        /// <param name="lineIndex">The index of the current line</param>
        /// <param name="height">The height, in pixels, of the current line</param>
        /// <param name="scale">The scale applied to the line</param>
        private double CalculateShiftY(double top, int lineIndex, double height, double scale)
        {
            var translateY = scale * top; // Where the top of the line lands once scaled, which the shift has to compensate for
            
            return top - translateY;
        }
        
    }
    
}
