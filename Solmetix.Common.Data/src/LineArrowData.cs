/*
 * Turns a line record from XML into a drawable element by treating the line as an upright
 * rectangle, as wide as the stroke and as tall as the line, then placing and rotating it to match
 * the record's endpoints. ReadFromXml reads the colour, thickness, geometry, dash pattern and
 * effects in that order, and returns null when the colour or width cannot be read. The copy
 * constructor runs the base copy first and then Copy(LineArrowData) for the line and arrow fields.
 * The virtual Copy() goes through that constructor.
 */
using System;

using System.Windows;

using System.Windows.Media;
using System.Windows.Media.Imaging;

using Solmetix.Common.Utilities;

using System.Xml.Linq;

namespace Solmetix.Common.Data
{
    public class LineArrowData : DesignElementData
    {
        private const string DASH = "Dash";
        private const string DASH_DOT = "DashDot";
        private const string DASH_DOT_DOT = "DashDotDot";
        private const string DOT = "Dot";

        private const string FOREGROUND_ATTRIBUTE = "Foreground";
        private const string LINE_TYPE_ATTRIBUTE = "LineType";

        private const string SOLID = "Solid";
        private const string WIDTH_ATTRIBUTE = "Width";
        private const string WIDTH_POINTS_ATTRIBUTE = "Width_Points";

        /// <summary>
        /// New lines start with a solid pattern, and ReadFromXml replaces it only for the dotted
        /// and dashed line types.
        /// </summary>
        public LineArrowData()
        {
            LinePattern = new LinePattern(LinePatterns.Solid);
        }

        public LineArrowData(LineArrowData iData)
            : base(iData)
        {
            Copy(iData);
        }

        public Double ArrowAngle { get; set; }
        public ArrowEnds ArrowEnds { get; set; }
        public Double ArrowLengthPercent { get; set; }
        public bool IsArrowClosed { get; set; }
        public LinePattern LinePattern { get; set; }
        public BrushData Stroke { get; set; }
        public double StrokeThickness { get; set; }

        public static LineArrowData ReadFromXml(XElement lineRecord, Size pageSize)
        {
            #region Line color
            // A missing or unreadable Foreground colour rejects the whole record before any
            // element is built.
            Color? borderColor = lineRecord.Attribute(FOREGROUND_ATTRIBUTE).ToColorOrDefault();
            if (borderColor == null)
                return null;

            LineArrowData lineArrowData = new LineArrowData();

            lineArrowData.Page = ReadPageFromXml(lineRecord);
            lineArrowData.ZOrder = ReadZOrderFromXml(lineRecord);

            lineArrowData.Stroke = new SolidColorBrushData(borderColor.Value);
            #endregion Line color

            double left, top, run, rise;
            bool flipX, flipY;

            #region Line thickness
            double width = 0;
            // Width_Points, when present, takes precedence over Width, and only Width is rounded
            // up to a whole number before conversion.
            int? iWidthPoints = lineRecord.Attribute(WIDTH_POINTS_ATTRIBUTE) != null
                ? lineRecord.Attribute(WIDTH_POINTS_ATTRIBUTE).ToInt32OrDefault(0)
                : (int?)null;
            if (iWidthPoints != null)
            {
                width = iWidthPoints.Value;
            }
            else
            {
                double? dWidth = lineRecord.Attribute(WIDTH_ATTRIBUTE).ToDoubleOrDefault(0.0);
                if (dWidth == null)
                    return null;
                width = Math.Ceiling(dWidth.Value);
            }
            // Converts points to 96-dpi pixels, so 3 points becomes 4 pixels, and then raises
            // anything thinner than one pixel to one pixel.
            width = ((width * 96.0) / 72.0);
            if (width < 1.0)
                width = 1.0;
            lineArrowData.StrokeThickness = width;
            #endregion Line thickness

            ReadPositionAndSizeFromXml(lineRecord, pageSize, out left, out top, out run, out rise, out flipX, out flipY);
            // The width and height from ReadPositionAndSizeFromXml serve as run and rise, and the
            // line length is their hypotenuse: run 3 and rise 4 give length 5.
            double length = Math.Sqrt(rise * rise + run * run);

            lineArrowData.Size = new Size(width, length);
            // The rotation in degrees comes from rise/length. A vertical line (run 0) gives 0, and
            // a flat line (rise 0) gives acos(0) = 90, negated to -90.
            double angle = -(180.0 * Math.Acos(rise / length)) / Math.PI;
            double widthOver2 = width / 2.0;
            // Shifts the rectangle by half its thickness across the line so the stroke is centred
            // on it. At angle 0, X moves left by width/2 and Y stays at top; at -90, Y moves up by
            // width/2 and X stays at left. These offsets use the angle from before the flips
            // below.
            lineArrowData.Y = top - widthOver2 * Math.Sin(-angle * Math.PI / 180.0);
            lineArrowData.X = left - widthOver2 * Math.Cos(-angle * Math.PI / 180.0);
            // Flips change only the rotation: a horizontal flip mirrors the angle, and a vertical
            // flip turns it into 180 minus the angle.
            if (flipX)
                angle = -angle;
            if (flipY)
                angle = 180.0 - angle;
            lineArrowData.Rotation = angle;

            // Solid and any LineType the switch does not list keep the solid pattern set by the
            // constructor.
            string strLineType = lineRecord.Attribute(LINE_TYPE_ATTRIBUTE).ToStringOrDefault(SOLID);
            switch (strLineType)
            {
                case SOLID:
                    break;
                case DOT:
                    lineArrowData.LinePattern = LinePatterns.DotRound;
                    break;
                case DASH:
                    lineArrowData.LinePattern = LinePatterns.DashSquare;
                    break;
                case DASH_DOT:
                    lineArrowData.LinePattern = LinePatterns.DashDotRound;
                    break;
                case DASH_DOT_DOT:
                    lineArrowData.LinePattern = LinePatterns.DashDotDotRound;
                    break;
            }

            lineArrowData.EffectData = ReadEffectDataFromXml(lineRecord);

            return lineArrowData;
        }

        #region Copying method region
        /// <summary>
        /// Goes through the copy constructor, so both the base fields and the line fields are
        /// duplicated.
        /// </summary>
        public override DesignElementData Copy()
        {
            return new LineArrowData(this);
        }
        #endregion

        #region Copy method region
        protected void Copy(LineArrowData iData)
        {
            // Stroke is a reference assignment, so the copy and the source share one brush object,
            // while LinePattern is rebuilt through its own copy constructor.
            Stroke = iData.Stroke;
            StrokeThickness = iData.StrokeThickness;
            LinePattern = new LinePattern(iData.LinePattern);
            ArrowEnds = iData.ArrowEnds;
            IsArrowClosed = iData.IsArrowClosed;
            ArrowAngle = iData.ArrowAngle;
            ArrowLengthPercent = iData.ArrowLengthPercent;
        }
        #endregion
    }
}
