/*
 * Holds an outline's brush and thickness as two plain settable properties behind IOutline.
 */
using System.Windows;
using System.Windows.Media;

namespace Solmetix.Common.Data
{
    public class Outline : IOutline
    {

        public BrushData Brush
        {
            get;
            set;
        }

        public double Thickness
        {
            get;
            set;
        }
    }
}
