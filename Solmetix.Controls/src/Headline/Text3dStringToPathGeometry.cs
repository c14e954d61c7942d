/*
 * Converts the text in Text3dParameters into one combined, flattened PathGeometry. Each line is
 * split into single characters, and every visible glyph is built with WPF FormattedText at a
 * running origin and then flattened. Blanks either prefix the next glyph (horizontal) or move one
 * line-height down (vertical). Lines then pass through the proportion warp, the alignment and the
 * shape warp, in that order. They are optionally laid along a path figure and jittered per
 * character, using a seed derived from the text. Positions are in em units, because glyphs are
 * built at em size 1.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using Solmetix.Common.Data.Project.Warps.Line;
using Solmetix.Common.Utilities;
using Solmetix.Common.Utilities.Headline;

namespace Solmetix.Controls.Headline {
    public class Text3dStringToPathGeometry {
        public Text3dStringToPathGeometry() { }
        /// <summary>
        /// Throws ArgumentException for null parameters or for null or empty text; otherwise the
        /// result holds exactly one PathGeometry.
        /// </summary>
        public List<PathGeometry> Convert(Text3dParameters text3dParameters) {
            if (text3dParameters == null) {
                throw new ArgumentException("Solmetix3DTextParameters cannot be null!");
            }

            if (string.IsNullOrEmpty(text3dParameters.Text)) {
                throw new ArgumentException("String cannot be empty!");
            }
            return Parse(text3dParameters);
        }

        protected List<PathGeometry> Parse(Text3dParameters text3dParameters) {
            var combinedGeom = new PathGeometry();
            // Environment line breaks become "\n" before splitting, and RemoveEmptyEntries drops
            // blank lines, so they take no vertical space and don't shift the indices of later
            // lines.
            string cleanString = text3dParameters.Text.Replace(Environment.NewLine, "\n");
            string[] lines = cleanString.Split(new[] { "\n" }, StringSplitOptions.RemoveEmptyEntries);
            bool horizontalOrientation = text3dParameters.HorizontalOrientation;

            var fam = new FontFamily(text3dParameters.FontName);
            var tf = new Typeface(fam, text3dParameters.GetFontStyle(), text3dParameters.GetFontWeight(), FontStretches.Normal, null);

            int numLines = lines.Length;
            double maxLineLen = 0;
            var geomList = new List<PathGeometry>();
            double extraCharacterSpacing = text3dParameters.CharacterSpacing;
            var positionWarp = text3dParameters.PositionWarp;
            var textLinesGeometry = new List<HeadlineTextLineInfo>();
            int scaleFactor = 0;
            for (int lineIndex = 0; lineIndex < numLines; lineIndex++) {
                List<PathGeometry> characterPathGeometryList = new List<PathGeometry>();
                var currentLineLength = 0.0d;
                List<string> individualChars = SplitStringToIndividualCharacterStrings(lines[lineIndex]);
                string foundChars = string.Empty;

                double em_size = 1;
                // At em size 1 the line height equals the font family's LineSpacing, and each line
                // starts lineIndex line-heights lower.
                var lineHeightToUse = tf.FontFamily.LineSpacing * em_size;
                var verticalTextLineOffset = lineHeightToUse * lineIndex;
                Point origin = new Point(0, verticalTextLineOffset);
                // count is passed to the position warp as the glyph index, so blanks don't use up
                // an index.
                int count = 0; // only increment if the glyph has been added to the geometry.
                for (int i = 0; i < individualChars.Count; i++) {
                    Geometry finalLineGeom = ConvertCharacterToGeometry(foundChars, individualChars, i, tf, em_size, origin);
                    // Whitespace yields geometry with empty bounds, which is how blanks are told
                    // apart from visible glyphs.
                    if (!finalLineGeom.Bounds.IsEmpty) {
                        foundChars = string.Empty;
                        var pathGeometryWithOutline = FlattenGeometry(finalLineGeom);

                        // The advance uses render bounds widened by a pen of FaceOutlineThickness,
                        // so thicker outlines leave more room before the next glyph.
                        currentLineLength = CalculateCurrentLineWidth(horizontalOrientation, currentLineLength, pathGeometryWithOutline.GetRenderBounds(new Pen(Brushes.Transparent, text3dParameters.FaceOutlineThickness)), extraCharacterSpacing);
                        // Example, horizontal: a glyph whose render bounds end at 0.6, with
                        // CharacterSpacing 0.1, sets the line width and the next origin X to 0.7.
                        origin = GetNextOrigin(horizontalOrientation, origin, currentLineLength, lineHeightToUse);

                        if (positionWarp != null) {
                            pathGeometryWithOutline = positionWarp.Apply(pathGeometryWithOutline, count);
                        }

                        characterPathGeometryList.Add(pathGeometryWithOutline);
                        count++;
                    } else if (horizontalOrientation) {
                        // Keep the whitespace so it is rendered in front of the next visible character.
                        foundChars += individualChars[i];
                    } else {
                        // Vertical text moves down one line-height for each blank, so the gap is
                        // kept.
                        origin = GetNextOrigin(horizontalOrientation, origin, currentLineLength, lineHeightToUse);
                    }
                }

                // Size records the extents before any warp, and ApplyAlignment later compares
                // these.
                var currentLineHeight = CalculateTotalHeight(horizontalOrientation, individualChars.Count, lineHeightToUse);
                scaleFactor = CurrentScaleFactor(scaleFactor, horizontalOrientation, individualChars.Count);
                maxLineLen = CalculateTotalWidth(maxLineLen, origin, em_size);
                textLinesGeometry.Add(new HeadlineTextLineInfo() {
                    PathGeometryList = characterPathGeometryList,
                    Size = new Size(currentLineLength, currentLineHeight)
                });
            }

            // The proportion warp runs before alignment and the shape warp after it, so alignment
            // moves proportion-warped glyphs but compares line Size values measured before any
            // warp.
            ApplyLineWarp(text3dParameters.ProportionWarp, textLinesGeometry);
            ApplyAlignment(textLinesGeometry, text3dParameters.HorizontalAlignment, text3dParameters.HorizontalOrientation);
            ApplyLineWarp(text3dParameters.ShapeWarp, textLinesGeometry);

            // Lines are joined into one glyph list in line order, and the path placement and
            // random displacement then index into that list.
            textLinesGeometry.ForEach(l => geomList.AddRange(l.PathGeometryList));
            if (text3dParameters.PathFigure != null) {
                PutTextOnPath(geomList, text3dParameters, 0);
            }

            RandomlyDisplaceEachCharacter(text3dParameters, geomList);
            geomList.ForEach(l => combinedGeom.AddGeometry(l));
            return new List<PathGeometry>() { combinedGeom };
        }

        /// <summary>
        /// Adds one for a horizontal line, or one per character for a vertical line, where each
        /// character takes its own row.
        /// </summary>
        private int CurrentScaleFactor(int scaleFactor, bool isHorizontal, int characterCount ) {
            if (isHorizontal) {
                return scaleFactor + 1;
            } else {
                return scaleFactor + characterCount;
            }
        }

        /// <summary>
        /// A vertical line is one line-height per character, blanks included.
        /// </summary>
        private double CalculateTotalHeight(bool isHorizontal, int characterCount, double lineHeight) {
            if (isHorizontal) {
                return lineHeight;
            } else {
                return characterCount * lineHeight;
            }
        }

        private Point GetNextOrigin(bool isHorizontal, Point origin, double lineWidth, double lineHeight) {
            var nextOrigin = new Point(origin.X, origin.Y);
            if (isHorizontal) {
                // The horizontal advance sets X to the running line width, which already holds the
                // previous glyph's right edge plus spacing; Y stays on the line.
                nextOrigin.X = lineWidth;
            } else {
                // The vertical advance returns to X 0 and steps down one line height.
                nextOrigin.X = 0;
                nextOrigin.Y = nextOrigin.Y + lineHeight;
            }

            return nextOrigin;
        }

        private double CalculateCurrentLineWidth(bool isHorizontal, double lineWidth, Rect bounds, double characterSpacing) {
            if (isHorizontal) {
                // Horizontal width is the latest glyph's right edge plus spacing; vertical width
                // is the widest right edge seen so far.
                lineWidth = bounds.Right + characterSpacing;
            } else {
                var maxWidth = bounds.Right;
                if (maxWidth > lineWidth) {
                    lineWidth = maxWidth;
                }
            }

            return lineWidth;
        }

        private void ApplyLineWarp(ILineWarp lineWarp, List<HeadlineTextLineInfo> textLinesGeometry) {
            if (lineWarp != null) {
                lineWarp.Apply(textLinesGeometry);
            }
        }

        private void ApplyAlignment(IList<HeadlineTextLineInfo> textLineGeometryInfo, HorizontalAlignment alignment, bool horizontalOrientation){
            if (horizontalOrientation) {
                // Horizontal text needs no work for Left alignment or a single line; vertical text
                // is always aligned, glyph by glyph, within each column.
                if (alignment == HorizontalAlignment.Left || textLineGeometryInfo.Count < 2) {
                    return;
                }
            }
            // maxWidth is only used for horizontal lines.
            double maxWidth = textLineGeometryInfo.Max(i => i.Size.Width);

            foreach (var lineInfo in textLineGeometryInfo) {
                if (horizontalOrientation) {
                    AlignHorizontalHeadlineTextLine(alignment, maxWidth, lineInfo);
                } else {
                    AlignVerticalHeadlineTextLine(alignment, lineInfo.PathGeometryList);
                }
            }
        }

        private void AlignHorizontalHeadlineTextLine(HorizontalAlignment alignment, double maxWidth, HeadlineTextLineInfo lineInfo) {
            var transformGroup = new TransformGroup();
            // Left never reaches this method. Example with maxWidth 10 and a line width of 6:
            // Right shifts by 4, Center by 2, and Stretch scales X by 10/6 ≈ 1.67 about x = 0.
            if (alignment != HorizontalAlignment.Stretch) {
                var paddingToAdd = (maxWidth - lineInfo.Size.Width);
                if (alignment == HorizontalAlignment.Center) {
                    paddingToAdd = paddingToAdd / 2;
                }
                transformGroup.Children.Add(new TranslateTransform(paddingToAdd, 0));
            } else {
                var scaleValue = maxWidth / lineInfo.Size.Width;
                transformGroup.Children.Add(new ScaleTransform(scaleValue, 1));
            }

            GeometryHelpers.TransformPathGeometryList(lineInfo.PathGeometryList, transformGroup);
        }
        private void AlignVerticalHeadlineTextLine(HorizontalAlignment alignment, IList<PathGeometry> pathGeometryList) {
            // A line of blanks only has no glyphs to line up.
            if (pathGeometryList.Count == 0)
                return;
            // Each glyph in the column is moved so it shares the column's leftmost edge, then
            // pushed right by its width shortfall: the full shortfall for Right, half for Center
            // and Stretch. Example, Right, with maxWidth 0.8 and leftmostEdge 0.05: a glyph at
            // Left 0.1 with width 0.4 gets x = 0.4 + (0.05 − 0.1) = 0.35, so it ends at 0.85 =
            // 0.05 + 0.8.
            double maxWidth = pathGeometryList.Max(g => g.Bounds.Width);
            double leftmostEdge = pathGeometryList.Min(g => g.Bounds.Left);
            for (int i = 0; i < pathGeometryList.Count; i++) {
                var currentGeo = pathGeometryList[i];
                double x = 0;
                if (alignment != HorizontalAlignment.Left) {
                    x = (maxWidth - currentGeo.Bounds.Width);
                }

                if (alignment == HorizontalAlignment.Center || alignment == HorizontalAlignment.Stretch) {
                    x = x / 2;
                }

                x += (leftmostEdge - currentGeo.Bounds.Left);
                // Replacing the list entry keeps the moved glyph in the line's list, which Parse
                // gathers afterwards.
                pathGeometryList[i] = GeometryHelpers.Transform(currentGeo, new TranslateTransform(x, 0));
            }
        }


        private List<string> SplitStringToIndividualCharacterStrings(string textLine)
        {
            var list = new List<string>();
            // Splits one UTF-16 code unit at a time, so a surrogate pair becomes two entries, each
            // built as its own glyph.
            for (int i = 0; i < textLine.Length; i++)
                list.Add(textLine.Substring(i, 1)); // get one character at a time
            return list;
        }

        private void RandomlyDisplaceEachCharacter(Text3dParameters text3dParameters, List<PathGeometry> pathGeometryList) {
            // compute a seed based on the text! do not want to use the same seed for every string. If the user wants the same string
            // then they should be able to change one part of one cling&bling (like width) to generate a new effect.
            int seed = 0;
            foreach (var character in text3dParameters.Text) {
                // Each char is truncated to its low byte and added to the seed, so identical text
                // always reproduces the same displacements.
                seed += (byte)character;
            }

            var rand = new Random(seed);
            for (int i = 0; i < pathGeometryList.Count; i++) { // pull out one individual char
                // Both numbers are drawn for every glyph even when an axis is disabled, so
                // toggling DistortX or DistortY doesn't change the other axis's offsets.
                double offsetX = rand.NextDouble(); // get random number between 0 and 1
                double offsetY = rand.NextDouble(); // get random number between 0 and 1
                double halfMax = text3dParameters.RandomPerCharDisplacement * .5; // to place the random starting point "dead center"

                // generate a random string of offset between 0 and our maximum offset indicated in the text3dParameters
                if (!text3dParameters.DistortX) {
                    offsetX = 0;
                } else {
                    // Offsets lie in [−D/2, D/2) for D = RandomPerCharDisplacement. Example: D 0.2
                    // and a draw of 0.75 give 0.15 − 0.1 = 0.05.
                    offsetX = offsetX * text3dParameters.RandomPerCharDisplacement - halfMax;
                }
                if (!text3dParameters.DistortY) {
                    offsetY = 0;
                } else {
                    offsetY = offsetY * text3dParameters.RandomPerCharDisplacement - halfMax;
                }

                // create our event transforming group
                var transformGroup = new TransformGroup();

                // offset the characters by the random amount
                transformGroup.Children.Add(new TranslateTransform(offsetX, offsetY));

                //transform the character based on the transforms we have creted in our transform group
                pathGeometryList[i] = GeometryHelpers.Transform(pathGeometryList[i], transformGroup);
            }
        }

        private PathGeometry FlattenGeometry(Geometry geometry) {
            geometry.Freeze();
            // Curves are replaced by line segments within a tolerance of 0.0001 relative to the
            // geometry's size, and the result is frozen.
            var flattenedGeometry = geometry.GetFlattenedPathGeometry(0.0001, ToleranceType.Relative);
            flattenedGeometry.Freeze();
            return flattenedGeometry;
        }

        private Geometry ConvertCharacterToGeometry(string prefix, List<string> chars, int i, Typeface tf, double em_size,Point origin) {
                // Building the prefix together with the character lets leading whitespace push the
                // glyph right by the whitespace's advance; the brush has no effect on the built
                // geometry.
                var formattedText = new FormattedText(prefix + chars[i], 
                    System.Globalization.CultureInfo.CurrentCulture, 
                    FlowDirection.LeftToRight, 
                    tf, 
                    em_size, 
                    new SolidColorBrush(Colors.Blue));
            return formattedText.BuildGeometry(origin);
        }

        private double CalculateTotalWidth(double currentTotalWidth, Point origin, double em_size) {
            double maxLineLen = currentTotalWidth;

            // Keeps the furthest origin X seen, with a floor of four em, which is 4 at em size 1.
            if (maxLineLen < origin.X) {
                        maxLineLen = origin.X;
                    }
            if (maxLineLen < (em_size * 4)) {
                maxLineLen = (em_size * 4);
            }

            return maxLineLen;
        }

        /// <summary>
        /// Returns the length of the path figure, flattening it to line segments first if it contains curves.
        /// </summary>
        /// <param name="pathFigure"></param>
        /// <returns></returns>
        protected double GetPathFigureLength(PathFigure pathFigure) {

            if (pathFigure == null)
                return 0;
            bool allSegmentsAreLine = true;

            // test if there are any curve segments or not.
            foreach (var seg in pathFigure.Segments)
                if ((!(seg is PolyLineSegment)) && (!(seg is LineSegment))) {
                    allSegmentsAreLine = false;
                    break;
                }

            // Curves are flattened first, so the length can be summed from straight pieces alone.
            var pathFigureWithLineSegmentsOnly = allSegmentsAreLine ? pathFigure : pathFigure.GetFlattenedPathFigure();

            var lineLength = 0.0;
            var prevPoint = pathFigureWithLineSegmentsOnly.StartPoint;


            // The length is the sum of straight distances from the start point through each point
            // in order. For example, a start at (0,0), a line to (3,4) and then a polyline to
            // (3,10) give 5 + 6 = 11.
            foreach (var segment in pathFigureWithLineSegmentsOnly.Segments) {

                // only consider PolyLine and Line segments.
                if (segment is LineSegment) {
                    var point = (segment as LineSegment).Point;
                    lineLength += (point - prevPoint).Length;
                    prevPoint = point;
                } else if (segment is PolyLineSegment) {
                    var points = (segment as PolyLineSegment).Points;
                    foreach (var point in points) {
                        lineLength += (point - prevPoint).Length;
                        prevPoint = point;
                    }
                }
            }
            return lineLength;
        }

        protected void PutTextOnPath(List<PathGeometry> pathGeometryList, Text3dParameters text3dParameters, double baseline) {
            if (text3dParameters.PathFigure == null)
                return;

            var pathLength = GetPathFigureLength(text3dParameters.PathFigure);
            // A zero-length path leaves the glyphs where they are.
            if (pathLength == 0)
                return;

            var pg = new PathGeometry(new PathFigure[] { text3dParameters.PathFigure });

            var minGlyphWidth = 10.0; // in normalized units

            for (var i = 0; i < pathGeometryList.Count; i++) {
                var boundsRect = pathGeometryList[i].Bounds;
                var centre = boundsRect.Left + (pathGeometryList[i].Bounds.Width / 2);
                // The glyph's centre X is mapped from [−10, 10] to a path fraction in [0, 1]:
                // centre 0 gives 0.5, and centre 5 gives 0.75.
                var fraction = (minGlyphWidth + centre) / (minGlyphWidth * 2);

                Point pt1, pt2;
                // pt1 is the point on the path at that fraction and pt2 is its tangent, whose
                // direction gives the rotation angle in degrees.
                pg.GetPointAtFractionLength(fraction, out pt1, out pt2);

                var angle = Math.Atan2(pt2.Y, pt2.X) * 180 / Math.PI;

                // Rotation is about (centre, 0), the glyph's horizontal centre on the baseline y =
                // 0.
                var rotT = new RotateTransform(angle, centre, 0);
                pathGeometryList[i] = GeometryHelpers.Transform(pathGeometryList[i], rotT);

                double x, y;

                // The path point is scaled by 20 / pathLength and shifted left by 10, and the
                // glyph is then moved so its centre lands there. Example: pathLength 100 and pt1
                // (50, 10) give x = 0 and y = 2, so a glyph centred at 3 is translated by (−3, 2).
                var a1 = (pt1.X / pathLength) * (minGlyphWidth * 2);
                var a2 = (pt1.Y / pathLength) * (minGlyphWidth * 2);
                x = a1 - minGlyphWidth;
                y = a2;

                var finalX = x - centre;
                var finalY = y;
                var tt = new TranslateTransform(finalX, finalY);
                pathGeometryList[i] = GeometryHelpers.Transform(pathGeometryList[i], tt);
            }
        }

        protected void AddGrid(ref PathGeometry pg, Text3dParameters iParams, double left, double right, double top, double bottom) {

            var pf = new PathFigure();
            pf.StartPoint = new Point(0, 0);

            // The area is split into 20 steps each way, and eps lets the last line at right and
            // top survive floating-point accumulation, giving 21 columns and 21 rows. The loops
            // need right > left and top > bottom to end.
            double horizInc = (right - left) / 20.0;
            double vertInc = (top - bottom) / 20.0;
            double eps = Math.Min(horizInc, vertInc) * 0.005;

            for (double x = left; x < (right + eps); x += horizInc) {
                // Each column begins with an unstroked move to its bottom point, so no line is
                // drawn from the figure's start at (0, 0) or between columns.
                pf.Segments.Add(new LineSegment(new Point(x, bottom), false));
                for (double y = bottom; y < (top + eps); y += vertInc)
                    pf.Segments.Add(new LineSegment(new Point(x, y), true));
            }
            for (double y = bottom; y < (top + eps); y += vertInc) {
                // Rows repeat the same pattern, starting from the left edge.
                pf.Segments.Add(new LineSegment(new Point(left, y), false));
                for (double x = left; x < (right + eps); x += horizInc)
                    pf.Segments.Add(new LineSegment(new Point(x, y), true));
            }
            pg.Figures.Add(pf);
        }

        /// <summary>
        /// Returns a frozen clone of the geometry with fresh point collections for its polyline segments.
        /// </summary>
        /// <param name="original_g"></param>
        /// <param name="iParams"></param>
        /// <returns></returns>
        protected PathGeometry Warp(PathGeometry original_g, Text3dParameters iParams) {

            var g = original_g.Clone();

            foreach (var fig in g.Figures) {
                foreach (var seg in fig.Segments) {
                    if (seg is PolyLineSegment) {
                        var pls = seg as PolyLineSegment;

                        // Points are copied before Freeze, because a frozen geometry's segments
                        // can no longer be changed.
                        var points = new PointCollection();
                        foreach (var p in pls.Points)
                            points.Add(p);

                        pls.Points = points;
                    }
                }
            }
            g.Freeze();
            return g;
        }

    }
}
