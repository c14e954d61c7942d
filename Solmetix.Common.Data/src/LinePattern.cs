/*
 * Describes how a line is stroked: caps at its start, end and dash ends, a dash style and a Guid
 * Id. The copy constructor keeps the source's Id, while the default constructor creates a new one.
 */
using System;
using System.Xml.Serialization;
using System.Windows.Media;
using System.Windows.Media.Media3D;

namespace Solmetix.Common.Data
{
    [Serializable]
    public class LinePattern
    {
        public LinePattern()
        {
            DashCap = PenLineCap.Flat;
            DashStyle = DashStyles.Solid;
            EndCap = PenLineCap.Flat;
            Id = Guid.NewGuid();
            StartCap = PenLineCap.Flat;
        }

        public LinePattern(LinePattern data)
        {
            DashCap = data.DashCap;
            DashStyle = data.DashStyle;
            EndCap = data.EndCap;
            Id = data.Id;
            StartCap = data.StartCap;
        }

        public PenLineCap DashCap { get; set; }
        private DashStyle _dashStyle;
        public DashStyle DashStyle
        {
            get
            {
                return _dashStyle;
            }
            set
            {
                // Stores a frozen clone, so later changes to the caller's DashStyle don't reach
                // this pattern; a null value throws.
                _dashStyle = value.Clone();
                if (_dashStyle.CanFreeze)
                {
                    _dashStyle.Freeze();
                }
            }
        }
        public PenLineCap EndCap { get; set; }

        public Guid Id { get; set; }
        public PenLineCap StartCap { get; set; }
    }
}
