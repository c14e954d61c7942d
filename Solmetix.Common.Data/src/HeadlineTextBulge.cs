/*
 * Describes a bulge by multiplier, flatness, width and center point, with constructors for a bulge
 * at the origin, one built from given values, and a copy of another.
 */
using System.Windows;

namespace Solmetix.Common.Data
{
    public class HeadlineTextBulge
    {
        public HeadlineTextBulge()
        {
            Center = new Point(0.0, 0.0);
        }

        public HeadlineTextBulge(double iAmplitude, double iWidth, Point iCenter)
        {
            // The amplitude argument is stored as Multiplier, and Flatness is not set here, so it
            // stays 0.
            Multiplier = iAmplitude;
            Width = iWidth;
            Center = iCenter;
        }

        public HeadlineTextBulge(HeadlineTextBulge iData)
        {
            Copy(iData);
        }

        /// <summary>
        /// Point is a struct, so Center is copied by value.
        /// </summary>
        protected void Copy(HeadlineTextBulge iData)
        {
            Multiplier = iData.Multiplier;
            Flatness = iData.Flatness;
            Width = iData.Width;
            Center = iData.Center;
        }

        public double Multiplier { get; set; }
        public double Flatness { get; set; }
        public double Width { get; set; }
        public Point Center { get; set; }
    }
}
