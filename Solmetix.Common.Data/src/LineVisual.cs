/*
 * Holds a line thickness and gives a scaled visual value: VisualThickness is ActualThickness times
 * 50, so 0.1 gives 5.
 */
using System.Windows.Controls;


namespace Solmetix.Common.Data
{
    public class LineVisual
    {
        public double VisualThickness
        {
            get { return this.ActualThickness * 50; }
        }

        public double ActualThickness
        {
            get;
            set;
        }
        public LineVisual()
        {

        }
    }
}
