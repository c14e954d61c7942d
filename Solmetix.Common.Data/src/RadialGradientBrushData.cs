/*
 * Captures and rebuilds WPF radial gradient brushes. From copies the center, gradient origin, both
 * radii and the stops from a brush, and CreateBrush builds a new brush from those values. Stops go
 * through the GradientBrushData helpers, and IsEqual adds geometry checks in front of the base
 * stop comparison.
 */
using System.Windows;
using System.Windows.Media;
using System.Windows.Markup;
using System.Xml.Serialization;

namespace Solmetix.Common.Data
{
    public class RadialGradientBrushData : GradientBrushData
    {
        public RadialGradientBrushData()
        {

        }

        #region "Public Properties"

        public Point Center { get; set; }

        public Point GradientOrigin { get; set; }

        public double RadiusX { get; set; }

        public double RadiusY { get; set; }

        #endregion

        #region "Public Methods"

        /// <summary>
        /// A new stop collection is built on every call, so brushes made from the same data don't
        /// share stops.
        /// </summary>
        override public System.Windows.Media.Brush CreateBrush(bool iFreeze)
        {
            RadialGradientBrush brush = new RadialGradientBrush();

            if (brush != null)
            {
                brush.Center = Center;
                brush.GradientOrigin = GradientOrigin;
                brush.RadiusX = RadiusX;
                brush.RadiusY = RadiusY;
                brush.GradientStops = CreateCollection();

                if (iFreeze == true)
                {
                    brush.Freeze();
                }

                return brush;
            }

            return null;
        }

        /// <summary>
        /// Each coordinate is compared with exact double equality, so 0.5 and 0.5000001 differ. Any
        /// mismatch, or a non-radial argument, returns false before the stops are compared.
        /// </summary>
        override public bool IsEqual(BrushData iBrushData)
        {
            RadialGradientBrushData brushData = iBrushData as RadialGradientBrushData;
            if (brushData != null)
            {
                if (brushData.Center.X == Center.X)
                {
                    if (brushData.Center.Y == Center.Y)
                    {
                        if (brushData.GradientOrigin.X == GradientOrigin.X)
                        {
                            if (brushData.GradientOrigin.Y == GradientOrigin.Y)
                            {
                                if (brushData.RadiusX == RadiusX)
                                {
                                    if (brushData.RadiusY == RadiusY)
                                    {
                                        // The geometry matches, so equality now depends only on
                                        // the ordered stop lists.
                                        return base.IsEqual(iBrushData);
                                    }
                                }
                            }
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Returns null for a null brush. Otherwise the stop list is never null, though it may be
        /// empty.
        /// </summary>
        static public RadialGradientBrushData From(RadialGradientBrush iBrush)
        {
            if (iBrush != null)
            {
                RadialGradientBrushData data = new RadialGradientBrushData();
                if (data != null)
                {
                    data.Center = iBrush.Center;
                    data.GradientOrigin = iBrush.GradientOrigin;
                    data.RadiusX = iBrush.RadiusX;
                    data.RadiusY = iBrush.RadiusY;
                    data.GradientStopDataList = GradientBrushData.From(iBrush.GradientStops);

                    return data;
                };
            }

            return null;
        }

        #endregion
    }
}
