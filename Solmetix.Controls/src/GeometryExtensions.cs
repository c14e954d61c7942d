using System.Windows;
using System.Windows.Media;

namespace Solmetix.Controls
{
    public static class GeometryExtensions
    {
        /// <summary>
        /// Returns false for a null original. Otherwise location steps right one unit at a time,
        /// then down one geometry height (at least one unit) per row, until original fills geometry or its bounds run
        /// out. location is a copy, so the caller's point is unchanged.
        /// </summary>
        public static bool FillContains(this Geometry original, Geometry geometry, Point location)
        {
            if (original == null)
            {
                return false;
            }
            while (!original.FillContains(Placed(geometry, location)))
            {
                if (original.Bounds.Width > (location.X + geometry.Bounds.Width))
                {
                    location.X++;
                }
                else if (original.Bounds.Height > (location.Y + geometry.Bounds.Height))
                {
                    // Each new row restarts at X = 0, not at the caller's starting X.
                    location.X = 0;
                    location.Y += geometry.Bounds.Height > 0 ? geometry.Bounds.Height : 1;
                }
                else
                {
                    return false;
                }
            }
            return true;
        }

        private static Geometry Placed(Geometry geometry, Point location)
        {
            var placed = new GeometryGroup { Transform = new TranslateTransform(location.X, location.Y) };
            placed.Children.Add(geometry);
            return placed;
        }
    }
}
