using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Windows;

namespace Solmetix.ValueConverters
{
    /// <summary>
    /// Turns a list of vertices into the path markup of a closed polygon.
    /// </summary>
    public class PointToPathStringValueConverter
    {
        /// <summary>
        /// (0,0), (10,0), (10,5) give "M0,0 L10,0 L10,5 Z"; no vertices give an empty string.
        /// </summary>
        public string Convert(IList<Point> vertices)
        {
            var path = new StringBuilder();
            for (var i = 0; i < vertices.Count; i++)
            {
                path.Append(i == 0 ? "M" : " L")
                    .Append(vertices[i].X.ToString(CultureInfo.InvariantCulture))
                    .Append(',')
                    .Append(vertices[i].Y.ToString(CultureInfo.InvariantCulture));
            }
            if (vertices.Count > 0)
            {
                path.Append(" Z");
            }
            return path.ToString();
        }
    }
}
