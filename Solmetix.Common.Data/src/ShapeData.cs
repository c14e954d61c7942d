/*
 * Builds shape elements from XML records of several kinds: free-form paths with fills and frames,
 * rectangular frames around an element's bounds, text box outlines and headline backgrounds. Each
 * reader fills the shared placement fields the same way through base-class helpers: page, z-order,
 * position, size, rotation, effects, and flips expressed as negative Scaling. It then sets the
 * path data, fill and an optional frame. The rectangular cases use a fixed unit-square path, while
 * ReadPathDataFromXml turns operator and point elements into geometry shifted and scaled into the
 * 0 to 1 range. Readers return null when an attribute they require is missing or unreadable.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

using System.Windows.Media;
using System.Windows.Media.Imaging;

using Solmetix.Common.Utilities;

using System.Xml.Linq;
using Solmetix.Common.Data.Project.Warps.Line;

namespace Solmetix.Common.Data
{
    public class ShapeData : DesignElementData
    {
        private string mPathData = string.Empty;
        private double mAspectRatio = 1.0;
        private BrushData mStroke = null;
        private BrushData mFill = null;

        protected byte[] mFlowDocData = null;
        protected double mPadding = 0.0;

        private static readonly string FRAME_ATTRIBUTE = "Frame";
        private static readonly string FRAME_NONE = "NONE";
        /// <summary>
        /// WPF path markup for a closed unit square from (0,0) to (1,1), used by the readers whose
        /// shape is simply the element's bounding rectangle.
        /// </summary>
        private static readonly string PATH_DATA = "M0.0,0.0L1.0,0.0L1.0,1.0L0.0,1.0L0.0,0.0z";

        #region Constructor region
        public ShapeData()
        {
        }

        public ShapeData(ShapeData iData)
            : base(iData)
        {
            Copy(iData);
        }
        #endregion

        #region Copy method region
        protected void Copy(ShapeData iData)
        {
            mPathData = iData.PathData;
            mAspectRatio = iData.AspectRatio;

            // Stroke, Fill and FlowDocumentData are reference assignments, so the copy shares
            // those brush objects and the byte array with the source.
            mStroke = iData.Stroke;
            mFill = iData.Fill;

            mFlowDocData = iData.FlowDocumentData;
        }
        #endregion

        #region Property region
        public string PathData
        {
            get
            {
                return mPathData;
            }
            set
            {
                mPathData = value;
            }
        }
        public double AspectRatio
        {
            get
            {
                return mAspectRatio;
            }
            set
            {
                mAspectRatio = value;
            }
        }
        public BrushData Stroke
        {
            get
            {
                return mStroke;
            }
            set
            {
                mStroke = value;
            }
        }
        public BrushData Fill
        {
            get
            {
                return mFill;
            }
            set
            {
                mFill = value;
            }
        }
        public byte[] FlowDocumentData
        {
            get
            {
                return mFlowDocData;
            }
            set
            {
                mFlowDocData = value;
            }
        }
        public double Padding
        {
            get
            {
                return mPadding;
            }
            set
            {
                mPadding = value;
            }
        }
        #endregion

        #region Copying method region
        public override DesignElementData Copy()
        {
            return new ShapeData(this);
        }
        #endregion

        #region ReadFromXml method region
        public static ShapeData ReadFromXml(XElement path, Size pageSize)
        {
            // Create shape data
            ShapeData shapeData = new ShapeData();

            // Read in basic info
            shapeData.Page = ReadPageFromXml(path);
            shapeData.ZOrder = ReadZOrderFromXml(path);

            double left, top, width, height;
            bool flipX, flipY;
            // width and height are kept as locals because the frame adjustment below shrinks them
            // and ReadFillFromXml must see the shrunk size.
            ReadPositionAndSizeFromXml(path, pageSize, out left, out top, out width, out height, out flipX, out flipY);
            shapeData.X = left;
            shapeData.Y = top;
            shapeData.Size = new Size(width, height);

            // A flipped axis becomes a scale of -1 on that axis, and shapes with no flip leave
            // Scaling untouched.
            if (flipX || flipY)
            {
                Point elementScaling = new Point(1d, 1d);
                if (flipX)
                {
                    elementScaling.X = -1;
                }
                if (flipY)
                {
                    elementScaling.Y = -1;
                }
                shapeData.Scaling = elementScaling;
            }

            // Check for frame and adjust size/position accordingly
            shapeData.ElementFrameData = ReadShapeFrameFromXml(path);
            // The frame stroke is centred on the outline, so the shape moves in by half the
            // thickness and shrinks by the full thickness to keep the stroke inside the original
            // bounds. For example, thickness 6 on a shape 100 wide gives X+3 and width 94.
            if (shapeData.ElementFrameData != null)
            {
                // Adjust size and position as needed
                shapeData.X += (shapeData.ElementFrameData.Thickness / 2.0);
                shapeData.Y += (shapeData.ElementFrameData.Thickness / 2.0);
                width -= shapeData.ElementFrameData.Thickness;
                height -= shapeData.ElementFrameData.Thickness;
                shapeData.Size = new Size(width, height);
            }

            shapeData.Rotation = ReadRotationFromXml(path);
            // The fill is read after the frame adjustment because a gradient fill is sized from
            // width and height.
            shapeData.Fill = ReadFillFromXml(path, width, height);

            shapeData.EffectData = ReadEffectDataFromXml(path);

            // Read in operator/point elements
            string pathData = ReadPathDataFromXml(path);
            // An unreadable path rejects the whole shape, even though the other fields are already
            // set.
            if (pathData == null)
            {
                return null;
            }
            shapeData.PathData = pathData;

            return shapeData;
        }

        public static ShapeData ReadShapeFromShapeBoundsFrameXml(XElement path, Size pageSize)
        {
            // A missing Frame attribute reads as an empty string, and the name is upper-cased
            // before being compared with NONE, so the check ignores case.
            string frameName = path.Attribute(FRAME_ATTRIBUTE).ToStringOrDefault("");

            // If we have no frame, or the frame is "None", then bail out, there is nothing to generate
            if (String.IsNullOrWhiteSpace(frameName) || String.Compare(frameName.ToUpper(), FRAME_NONE) == 0)
                return null;

            ShapeData shapeData = new ShapeData();

            // Read in basic info
            shapeData.Page = ReadPageFromXml(path);
            shapeData.ZOrder = ReadZOrderFromXml(path);

            double width, height;
            bool flipX, flipY;
            ReadPositionAndSizeFromXml(path, pageSize, out double left, out double top, out width, out height, out flipX, out flipY);

            shapeData.X = left;
            shapeData.Y = top;
            shapeData.Size = new Size(width, height);

            if (flipX || flipY)
            {
                Point elementScaling = new Point(1d, 1d);
                if (flipX)
                {
                    elementScaling.X = -1;
                }
                if (flipY)
                {
                    elementScaling.Y = -1;
                }
                shapeData.Scaling = elementScaling;
            }

            shapeData.Rotation = ReadRotationFromXml(path);
            // Here the frame comes from the base-class reader rather than ReadShapeFrameFromXml,
            // and no inset is applied, so the shape keeps the element's exact bounds.
            shapeData.ElementFrameData = ReadFrameDataFromXml(path);
            shapeData.EffectData = ReadEffectDataFromXml(path);

            // Read in operator/point elements
            shapeData.PathData = PATH_DATA;

            // Make it always transparent for the fill.
            shapeData.Fill = new SolidColorBrushData(Colors.Transparent);

            return shapeData;
        }

        private static readonly string OUTLINE_COLOR_ATTRIBUTE = "OutlineColor";
        private static readonly string OUTLINE_WIDTH_POINTS = "OutlineWidth_Points";
        private static readonly double PIXELS_PER_POINT = 96.0 / 72.0;

        public static ShapeData ReadShapeFromTextBoxOutlineXml(XElement path, Size pageSize)
        {
            // A missing or zero outline width produces no shape. Otherwise points become pixels,
            // so 1.5 points gives 2 pixels.
            double? outlineWidth = path.Attribute(OUTLINE_WIDTH_POINTS).ToDoubleOrDefault(0);
            if (outlineWidth == null || outlineWidth == 0)
                return null;
            outlineWidth = (outlineWidth * PIXELS_PER_POINT);

            // An image brush takes priority, and a plain OutlineColor colour is the fallback. If
            // neither can be read, the outline is dropped.
            BrushData outlineColor = HeadlineTextData.GetImageBrushFromXml(path, OUTLINE_COLOR_ATTRIBUTE);
            if (outlineColor == null)
            {
                Color? solidOutlineColor = path.Attribute(OUTLINE_COLOR_ATTRIBUTE).ToColorOrDefault();
                if (solidOutlineColor == null)
                    return null;
                else
                    outlineColor = new SolidColorBrushData(solidOutlineColor.Value);
            }

            ShapeData shapeData = new ShapeData();

            // Read in basic info
            shapeData.Page = ReadPageFromXml(path);
            shapeData.ZOrder = ReadZOrderFromXml(path);
            // The outline takes a z-order one below the text box record's own.
            shapeData.ZOrder = shapeData.ZOrder - 1;

            double left, top, width, height;
            bool flipX, flipY;
            ReadPositionAndSizeFromXml(path, pageSize, out left, out top, out width, out height, out flipX, out flipY);
            // Insets by half the outline width and shrinks by the full width, as ReadFromXml does
            // for frames, so the frame stroke stays within the text box bounds.
            shapeData.X = left + (outlineWidth.Value / 2.0);
            shapeData.Y = top + (outlineWidth.Value / 2.0);
            shapeData.Size = new Size(width - outlineWidth.Value, height - outlineWidth.Value);

            if (flipX || flipY)
            {
                Point elementScaling = new Point(1d, 1d);
                if (flipX)
                {
                    elementScaling.X = -1;
                }
                if (flipY)
                {
                    elementScaling.Y = -1;
                }
                shapeData.Scaling = elementScaling;
            }

            shapeData.Rotation = ReadRotationFromXml(path);

            // The outline is drawn only by this frame, since the unit-square path below gets a
            // transparent fill.
            FrameData frameData = new FrameData();
            frameData.Fill = outlineColor;
            frameData.Thickness = outlineWidth.Value;
            shapeData.ElementFrameData = frameData;

            shapeData.EffectData = ReadEffectDataFromXml(path);

            shapeData.PathData = PATH_DATA;

            // Make it always transparent for the fill.
            shapeData.Fill = new SolidColorBrushData(Colors.Transparent);

            return shapeData;
        }

        private static readonly string HEADLINE_BEHIND_COLOR_ATTRIBUTE = "BehindFillColor";
        private static readonly string HEADLINE_BEHIND_COLOR_GRADIENT_ATTRIBUTE = "BehindFillColorGradient";

        public static ShapeData ReadShapeFromHeadlineBackgroundXml(XElement path, Size pageSize)
        {
            BrushData backgroundFill = null;

            // Fill sources are tried in order: image brush, then gradient, then solid
            // BehindFillColor. When none yields a brush, no background shape is produced.
            backgroundFill = HeadlineTextData.GetImageBrushFromXml(path, HEADLINE_BEHIND_COLOR_ATTRIBUTE);
            if (backgroundFill == null)
            {
                string gradientString = path.Attribute(HEADLINE_BEHIND_COLOR_GRADIENT_ATTRIBUTE).ToStringOrDefault("");
                Brush brush = Gradient23XmlParser.ReadGradientBrush(gradientString, -1.0, -1.0, true);
                if (brush != null)
                {
                    backgroundFill = BrushData.From(brush);
                }
                else
                {
                    Color? solidBackgroundFillColor = path.Attribute(HEADLINE_BEHIND_COLOR_ATTRIBUTE).ToColorOrDefault();
                    if (solidBackgroundFillColor == null)
                        return null;
                    else
                        backgroundFill = new SolidColorBrushData(solidBackgroundFillColor.Value);
                }
            }

            ShapeData shapeData = new ShapeData();

            // Read in basic info
            shapeData.Page = ReadPageFromXml(path);
            shapeData.ZOrder = ReadZOrderFromXml(path);
            // Takes a z-order one below the headline record's own, matching the outline reader.
            shapeData.ZOrder = shapeData.ZOrder - 1;

            double left, top, width, height;
            bool flipX, flipY;
            ReadPositionAndSizeFromXml(path, pageSize, out left, out top, out width, out height, out flipX, out flipY);
            shapeData.X = left;
            shapeData.Y = top;
            shapeData.Size = new Size(width, height);

            if (flipX || flipY)
            {
                Point elementScaling = new Point(1d, 1d);
                if (flipX)
                {
                    elementScaling.X = -1;
                }
                if (flipY)
                {
                    elementScaling.Y = -1;
                }
                shapeData.Scaling = elementScaling;
            }

            shapeData.Rotation = ReadRotationFromXml(path);
            shapeData.EffectData = ReadEffectDataFromXml(path);

            // The path is the unit square unless a warp below replaces it.
            shapeData.PathData = PATH_DATA;

            // if warp.
            ShapeWarp shapeWarp = HeadlineTextData.ReadShapeWarpFromXml(path);
            if (shapeWarp != null)
            {
                // Shape is already defined.  Just need to fill it with our image.
                // Scale it so that it fits in the (0,0) to (1,1) space of the element.
                PathGeometry pathGeometry = new PathGeometry(new List<PathFigure> { shapeWarp.Shape });

                // Note: Bounding box isn't defined until this thing is created.
                double bottomDrop = -100000.0;
                double maxDimension = -100000.0;
                // Only the largest X and the largest Y are tracked, each starting from a very
                // negative sentinel. Minimum coordinates play no part in this scaling.
                IList<Point> pointsList = ShapeStaticMethods.GetPointsListFromShape(shapeWarp.Shape);
                foreach (Point point in pointsList)
                {
                    if (point.Y > bottomDrop)
                        bottomDrop = point.Y;
                    if (point.X > maxDimension)
                        maxDimension = point.X;
                }

                {
                    ScaleTransform scale = null;
                    // Scales uniformly by the reciprocal of the larger extent so the warp shape
                    // fits the 0 to 1 space without distortion. For example, max X 4 and max Y 2
                    // give scale 0.25, so Y reaches only 0.5.
                    if (bottomDrop > maxDimension)
                    {
                        scale = new ScaleTransform(1.0 / bottomDrop, 1.0 / bottomDrop);
                    }
                    else
                    {
                        scale = new ScaleTransform(1.0 / maxDimension, 1.0 / maxDimension);
                    }

                    // Intersecting the geometry with itself keeps the same area while applying the
                    // scale, producing a new geometry whose ToString gives path markup.
                    pathGeometry = Geometry.Combine(pathGeometry, pathGeometry, GeometryCombineMode.Intersect, scale);

                    shapeData.PathData = pathGeometry.ToString();
                }
            }

            // The warp changes only the outline, so the fill chosen above is used in both cases.
            shapeData.Fill = backgroundFill;

            return shapeData;
        }

        public static ShapeData ReadShapeFromPageBackdropXml(XElement path, XDocument doc, Size pageSize, ImageBrushData brushData)
        {
            return null;
        }
        #endregion ReadFromXml method region

        #region Read Helper Methods and Attributes
        private static readonly string BACKDROP_RECORD_ID_ATTRIBUTE = "BackdropRecId";

        private static readonly string PEN_STYLE_ATTRIBUTE = "PenStyle";
        private static readonly string LINE_WEIGHT_ATTRIBUTE = "LineWeight";
        private static readonly string PEN_COLOR_ATTRIBUTE = "PenColor";


        /// <summary>
        /// Builds a frame from LineWeight and PenColor. A missing or zero weight, or an unreadable
        /// colour, means no frame. The thickness is three times the weight, so weight 2 gives 6.
        /// </summary>
        protected static FrameData ReadShapeFrameFromXml(XElement image)
        {
            int? width = image.Attribute(LINE_WEIGHT_ATTRIBUTE).ToInt32OrDefault(0);
            if (width == 0 || width == null)
                return null;

            Color? solidLineColor = image.Attribute(PEN_COLOR_ATTRIBUTE).ToColorOrDefault();
            if (solidLineColor == null)
                return null;

            return new FrameData() { Fill = new SolidColorBrushData(solidLineColor.Value), Thickness = (width.Value * 3) };
        }

        private static readonly string OPERATOR_ELEMENT = "Operator";
        private static readonly string POINT_ELEMENT = "Point";

        private static readonly string VAL_ATTRIBUTE = "Val";

        private static readonly string VAL_X_INCH_ATTRIBUTE = "Val_X_Inch";
        private static readonly string VAL_Y_INCH_ATTRIBUTE = "Val_Y_Inch";

        /// <summary>
        /// Walks the Operator elements with one cursor and the Point elements with another. Each
        /// operator decides how many points it consumes, and counted operators take their count
        /// from the next Operator element. A figure is added to the output only when a Close
        /// operator ends it. An unknown operator, a missing count, or a missing or unreadable point
        /// returns null for the whole path.
        /// </summary>
        private static string ReadPathDataFromXml(XElement path)
        {
            List<XElement> operatorsList = path.Elements(OPERATOR_ELEMENT).Select(op => op).ToList();
            List<XElement> pointsList = path.Elements(POINT_ELEMENT).Select(pt => pt).ToList();

            // Note: We actually should be checking gradientRect, haloImages/dropShadowImages, and patternMaps here - but doesn't seem
            //  to be used, so we'll just ignore them.

            List<PathFigure> list = new List<PathFigure>();
            PathFigure pathFigure = null;
            PathSegment pathSegment = null;

            Point? thisPoint = null;
            Point? secondPoint = null;
            Point? thirdPoint = null;

            int? opTypeOrLoopCount = null;
            int opIndex = 0;
            int pointIndex = 0;

            // The bounds start from opposite sentinels so the first point seen replaces them, and
            // maxDimension tracks only the largest X.
            double minPointY = 100000.0;
            double maxPointY = -100000.0;
            double maxDimension = -100000.0;

            while (opIndex < operatorsList.Count)
            {
                // Get operator type
                XElement opNode = operatorsList[opIndex++];
                int? opType = opNode.Attribute(VAL_ATTRIBUTE).ToInt32OrDefault();

                if (opType == null)
                    return null;

                switch (opType)
                {
                    // Move-to consumes one point and starts a new current figure. A figure that
                    // was never closed is replaced without being added to the list.
                    case 0: // x(kMoveTo); // Move to point
                        if (pointIndex >= pointsList.Count)
                            return null;
                        thisPoint = ReadPointFromXml(pointsList[pointIndex++]);
                        if (thisPoint == null)
                            return null;

                        pathFigure = new PathFigure();
                        pathFigure.StartPoint = thisPoint.Value;
                        if (thisPoint.Value.Y < minPointY)
                            minPointY = thisPoint.Value.Y;
                        if (thisPoint.Value.Y > maxPointY)
                            maxPointY = thisPoint.Value.Y;
                        if (thisPoint.Value.X > maxDimension)
                            maxDimension = thisPoint.Value.X;

                        break;

                    // This is the only place a figure is committed to the result list; it is then
                    // cleared so later segments need a new move-to.
                    case 1: // x(kClose); // Close path
                        if (pathFigure != null)
                        {
                            pathFigure.IsClosed = true;
                            list.Add(pathFigure);
                        }
                        pathFigure = null;
                        break;

                    case 2: // x(kDoLines); // Line pairs
                        // The operator element after a counted opcode is not an opcode but the
                        // number of segments to read.
                        opNode = operatorsList[opIndex++];
                        opTypeOrLoopCount = opNode.Attribute(VAL_ATTRIBUTE).ToInt32OrDefault();
                        if (opTypeOrLoopCount == null)
                            return null;

                        // Each iteration consumes one point and appends a straight segment to the
                        // current figure.
                        for (int loop = 0; loop < opTypeOrLoopCount; ++loop)
                        {
                            if (pointIndex >= pointsList.Count)
                                return null;

                            thisPoint = ReadPointFromXml(pointsList[pointIndex++]);
                            if (thisPoint == null)
                                return null;
                            if (thisPoint.Value.Y < minPointY)
                                minPointY = thisPoint.Value.Y;
                            if (thisPoint.Value.Y > maxPointY)
                                maxPointY = thisPoint.Value.Y;
                            if (thisPoint.Value.X > maxDimension)
                                maxDimension = thisPoint.Value.X;

                            pathSegment = new LineSegment(thisPoint.Value, true);
                            pathFigure.Segments.Add(pathSegment);
                        }
                        break;

                    case 3: // x(kDoBeziers); // Bezier pairs
                        opNode = operatorsList[opIndex++];
                        opTypeOrLoopCount = opNode.Attribute(VAL_ATTRIBUTE).ToInt32OrDefault();
                        if (opTypeOrLoopCount == null)
                            return null;

                        for (int loop = 0; loop < opTypeOrLoopCount; ++loop)
                        {
                            // Each cubic segment uses three points, two control points and then
                            // the end point, so pointIndex+2 must still fall inside the list.
                            if (pointIndex + 2 >= pointsList.Count)
                                return null;

                            thisPoint = ReadPointFromXml(pointsList[pointIndex++]);
                            secondPoint = ReadPointFromXml(pointsList[pointIndex++]);
                            thirdPoint = ReadPointFromXml(pointsList[pointIndex++]);
                            if (thisPoint == null || secondPoint == null || thirdPoint == null)
                                return null;

                            if (thisPoint.Value.Y < minPointY)
                                minPointY = thisPoint.Value.Y;
                            if (secondPoint.Value.Y < minPointY)
                                minPointY = secondPoint.Value.Y;
                            if (thirdPoint.Value.Y < minPointY)
                                minPointY = thirdPoint.Value.Y;

                            if (thisPoint.Value.Y > maxPointY)
                                maxPointY = thisPoint.Value.Y;
                            if (secondPoint.Value.Y > maxPointY)
                                maxPointY = secondPoint.Value.Y;
                            if (thirdPoint.Value.Y > maxPointY)
                                maxPointY = thirdPoint.Value.Y;

                            if (thisPoint.Value.X > maxDimension)
                                maxDimension = thisPoint.Value.X;
                            if (secondPoint.Value.X > maxDimension)
                                maxDimension = secondPoint.Value.X;
                            if (thirdPoint.Value.X > maxDimension)
                                maxDimension = thirdPoint.Value.X;

                            pathSegment = new BezierSegment(thisPoint.Value, secondPoint.Value, thirdPoint.Value, true);
                            pathFigure.Segments.Add(pathSegment);
                        }
                        break;

                    case 5: // x(kDoQuadrants) // Quadratic Bezier pairs

                        opNode = operatorsList[opIndex++];
                        opTypeOrLoopCount = opNode.Attribute(VAL_ATTRIBUTE).ToInt32OrDefault();
                        if (opTypeOrLoopCount == null)
                            return null;

                        for (int loop = 0; loop < opTypeOrLoopCount; ++loop)
                        {
                            // Each quadratic segment uses two points, the control point and then
                            // the end point.
                            if (pointIndex + 1 >= pointsList.Count)
                                return null;

                            thisPoint = ReadPointFromXml(pointsList[pointIndex++]);
                            secondPoint = ReadPointFromXml(pointsList[pointIndex++]);
                            if (thisPoint == null || secondPoint == null)
                                return null;

                            if (thisPoint.Value.Y < minPointY)
                                minPointY = thisPoint.Value.Y;
                            if (secondPoint.Value.Y < minPointY)
                                minPointY = secondPoint.Value.Y;

                            if (thisPoint.Value.Y > maxPointY)
                                maxPointY = thisPoint.Value.Y;
                            if (secondPoint.Value.Y > maxPointY)
                                maxPointY = secondPoint.Value.Y;

                            if (thisPoint.Value.X > maxDimension)
                                maxDimension = thisPoint.Value.X;
                            if (secondPoint.Value.X > maxDimension)
                                maxDimension = secondPoint.Value.X;

                            pathSegment = new QuadraticBezierSegment(thisPoint.Value, secondPoint.Value, true);
                            pathFigure.Segments.Add(pathSegment);
                        }

                        break;

                    // Ends a statement without consuming points or changing the current figure.
                    case 4: // x(kDoClosure); // Close statement
                        break;

                    default:
                        return null;
                }
            }

            // Clean up the path data:
            //   1) Remove any data that might be below y = 0.0
            //   2) Add a scale transformation of 0.0 to 1.0 to any path that has a dimension greater than 1.0
            //  Remember: At this point - Just because we are using a scale or translation, doesn't mean the data is vaild.

            PathGeometry pathGeometry = new PathGeometry(list);
            {
                // Shifts by -minPointY so the topmost point lands on y = 0, after which maxPointY
                // minus minPointY is the height.
                TranslateTransform translate = new TranslateTransform(0.0, (minPointY * -1));
                pathGeometry = Geometry.Combine(pathGeometry, pathGeometry, GeometryCombineMode.Intersect, translate);

                maxPointY = maxPointY - minPointY;

                ScaleTransform scale = null;
                // Scales uniformly by the larger of the height and the largest X. For example,
                // with Y from -2 to 0 and X up to 1, the path is translated by 2, the height is 2,
                // and the scale is 0.5.
                if (maxPointY > maxDimension)
                {
                    scale = new ScaleTransform(1.0 / maxPointY, 1.0 / maxPointY);
                }
                else
                {
                    scale = new ScaleTransform(1.0 / maxDimension, 1.0 / maxDimension);
                }

                pathGeometry = Geometry.Combine(pathGeometry, pathGeometry, GeometryCombineMode.Intersect, scale);
            }

            return pathGeometry.ToString();
        }

        private static Point? ReadPointFromXml(XElement point)
        {
            double? x_inch = point.Attribute(VAL_X_INCH_ATTRIBUTE).ToDoubleOrDefault();
            if (x_inch == null)
                return null;

            double? y_inch = point.Attribute(VAL_Y_INCH_ATTRIBUTE).ToDoubleOrDefault();
            if (y_inch == null)
                return null;

            // Both inch coordinates are required. Y is negated, so larger input Y values end up
            // higher in WPF's downward-growing Y axis.
            return new Point(x_inch.Value, -y_inch.Value);
        }

        private static readonly string FILL_COLOR_ATTRIBUTE = "FillColor";
        private static readonly string FILL_COLOR_GRADIENT_ATTRIBUTE = "FillColorGradient";

        /// <summary>
        /// Uses the same priority as the headline background (image brush, gradient, solid colour),
        /// but sizes the gradient with the shape's width and height. The solid fallback passes
        /// Transparent as the default colour.
        /// </summary>
        private static BrushData ReadFillFromXml(XElement path, double width, double height)
        {
            BrushData backgroundFill = null;

            backgroundFill = HeadlineTextData.GetImageBrushFromXml(path, FILL_COLOR_ATTRIBUTE);

            if (backgroundFill == null)
            {
                string gradientString = path.Attribute(FILL_COLOR_GRADIENT_ATTRIBUTE).ToStringOrDefault("");
                Brush brush = Gradient23XmlParser.ReadGradientBrush(gradientString, width, height, false);
                if (brush != null)
                {
                    backgroundFill = BrushData.From(brush);
                }
                else
                {
                    Color solidBackgroundFillColor = path.Attribute(FILL_COLOR_ATTRIBUTE).ToColorOrDefault(Colors.Transparent).Value;
                    backgroundFill = new SolidColorBrushData(solidBackgroundFillColor);
                }
            }

            return backgroundFill;
        }
        #endregion Read Helper Methods and Attributes
    }
}
