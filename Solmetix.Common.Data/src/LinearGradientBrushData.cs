/*
 * Stores a linear gradient brush as plain data: a start point, an end point and a list of
 * GradientStopData. It converts in both directions between this data and WPF objects. CreateBrush
 * builds a LinearGradientBrush from the stops that CreateCollection turns into a
 * GradientStopCollection, and it can freeze the result. The static From overloads go the other
 * way, from a WPF brush or stop collection back to data. IsEqual compares the points exactly and
 * passes the stop lists to GradientBrushData.Compare.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Xml.Serialization;

namespace Solmetix.Common.Data
{
    #region LinerGradientBrushData
    /// <summary>
    /// LinearGradientBrushData
    /// </summary>
    public class LinearGradientBrushData : BrushData
    {
        /// <summary>
        /// StartPoint stays at its default (0,0), so a new instance describes a diagonal gradient
        /// from (0,0) to (1,1) in whatever coordinate space the brush's mapping mode gives.
        /// </summary>
        public LinearGradientBrushData()
        {
            this.EndPoint = new Point(1.0d, 1.0d);
        }

        #region public properties

        public Point StartPoint { get; set; }

        public Point EndPoint { get; set; }

        /// <summary>
        /// May be null. CreateCollection then yields an empty collection, and the brush has no
        /// stops.
        /// </summary>
        public List<GradientStopData> GradientStopDataList { get; set; }
        #endregion public properties

        #region public methods

        /// <summary>
        /// Create a Gradient Stop Collection from the stops
        /// </summary>
        /// <returns></returns>
        public GradientStopCollection CreateCollection()
        {
            GradientStopCollection collection = new GradientStopCollection();
            List<GradientStopData> stops = this.GradientStopDataList;

            if (collection != null)
            {
                if (stops != null)
                {
                    // Stops are added in list order, each keeping its own color and offset.
                    foreach (GradientStopData stop in stops)
                    {
                        collection.Add(new GradientStop(stop.Color, stop.Offset));
                    }
                }
            }

            return collection;
        }

        /// <summary>
        /// Create brush from data
        /// </summary>
        /// <param name="iFreeze">true if the brush should be frozen</param>
        public override Brush CreateBrush(bool iFreeze)
        {
            LinearGradientBrush lgBrush = new LinearGradientBrush();

            if (lgBrush != null)
            {
                lgBrush.GradientStops = this.CreateCollection();
                lgBrush.StartPoint = this.StartPoint;
                lgBrush.EndPoint = this.EndPoint;

                if (iFreeze)
                {
                    lgBrush.Freeze();
                }

                return lgBrush;
            }

            return null;
        }

        /// <summary>
        /// Compare the brushes to see if their contents are equals
        /// </summary>
        /// <param name="iBrushData"></param>
        /// <returns>true if equal</returns>
        public override bool IsEqual(BrushData iBrushData)
        {
            // The "as" cast yields null for null input or for other BrushData subtypes, and then
            // the result is false.
            LinearGradientBrushData other = iBrushData as LinearGradientBrushData;

            if (other != null)
            {
                // The coordinates are compared with exact double equality, so a point that differs
                // only by rounding makes the brushes unequal.
                if (other.StartPoint.X == this.StartPoint.X && other.StartPoint.Y == this.StartPoint.Y &&
                    other.EndPoint.X == this.EndPoint.X && other.EndPoint.Y == this.EndPoint.Y)
                {
                    return GradientBrushData.Compare(other.GradientStopDataList, this.GradientStopDataList);
                }
            }

            return false;
        }

        #endregion public methods

        #region public static methods

        /// <summary>
        /// Create Collection from GradiantsStopsCollection
        /// </summary>
        /// <param name="iCollection"></param>
        /// <returns></returns>
        public static List<GradientStopData> From(GradientStopCollection iCollection)
        {
            List<GradientStopData> stops = new List<GradientStopData>();

            if (iCollection != null)
            {
                foreach (GradientStop stop in iCollection)
                {
                    stops.Add(GradientStopData.From(stop));
                }
            }

            return stops;
        }

        /// <summary>
        /// Create data from brush
        /// </summary>
        /// <param name="iBrush"></param>
        /// <returns></returns>
        public static LinearGradientBrushData From(LinearGradientBrush iBrush)
        {
            if (iBrush != null)
            {
                LinearGradientBrushData linearData = new LinearGradientBrushData();

                if (linearData != null)
                {
                    // The stops are converted through GradientBrushData.From, not through this
                    // class's own From overload.
                    linearData.GradientStopDataList = GradientBrushData.From(iBrush.GradientStops);
                    linearData.StartPoint = iBrush.StartPoint;
                    linearData.EndPoint = iBrush.EndPoint;
                    return linearData;
                }
            }

            return null;
        }

        #endregion public static methods
    }
    #endregion LinerGradientBrushData
}
