/*
 * Geometry helpers for warping points to fit a shape's outline. An outline is flattened into a
 * point list, which the other methods treat as a closed polygon that includes the edge from the
 * last point back to the first. For a given point, the reference-point methods find the outline
 * edges that cross its horizontal or vertical line and intersect them there. TransformPoint then
 * moves the point so that its fractional position inside the shape's bounds becomes the same
 * fraction between those two boundary points. Other helpers scale a figure to a rectangle and
 * build a rectangle between two horizontal lines from the outline's crossings on both.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using Solmetix.Common.Utilities;

namespace Solmetix.Common.Data.Project.Warps.Line
{
    public static class ShapeStaticMethods
    {
        /// <summary>
        /// While searching, this holds a candidate edge, with StartPoint as the endpoint whose
        /// rounded coordinate is lower. Once returned, it holds the two boundary points: left/right
        /// or top/bottom.
        /// </summary>
        public class ReferencePoints
        {
            public Point StartPoint { get; set; }
            public Point EndPoint { get; set; }
        }

        /// <summary>
        /// Starting precision for rounded coordinate comparisons; the reference-point searches
        /// lower it one step at a time when too few edges are found.
        /// </summary>
        private static readonly int _decimalPlaces = 10;

        public static IList<Point> GetPointsListFromShape(PathFigure shape)
        {
            // Flattening leaves only line and polyline segments, so the two helpers below collect
            // every vertex. The first point is not repeated at the end; callers close the ring
            // themselves.
            var flattenedShape = shape.GetFlattenedPathFigure(0.0001, ToleranceType.Relative); //Convert curves to line segments

            var retVal = new List<Point>();

            retVal.Add(flattenedShape.StartPoint);

            foreach (var segment in flattenedShape.Segments)
            {
                AddLineSegmentPoint(segment as LineSegment, retVal);
                AddPolyLineSegmentPoints(segment as PolyLineSegment, retVal);
            }

            return retVal;
        }
        
        public static IList<Point> GetPointsListFromShape(Geometry shape)
        {
            // Points from every figure go into one list with no marker between figures, so later
            // code treats the last point of one figure and the first point of the next as joined
            // by an edge.
            var flattenedShape = shape.GetFlattenedPathGeometry(0.0001, ToleranceType.Relative); //Convert curves to line segments
            
            var retVal = new List<Point>();

            foreach (var figure in flattenedShape.Figures)
            {
            
                retVal.Add(figure.StartPoint);

                foreach (var segment in figure.Segments)
                {
                    AddLineSegmentPoint(segment as LineSegment, retVal);
                    AddPolyLineSegmentPoints(segment as PolyLineSegment, retVal);
                }
            }
            return retVal;
        }

        /// <summary>
        /// Finds where the horizontal line through point meets the outline on the left and on the
        /// right. Edges whose rounded Y range contains the point's rounded Y are collected. The
        /// candidate with the smallest StartPoint.X gives the left boundary and the one with the
        /// largest EndPoint.X gives the right, each intersected at point.Y. An empty list throws on
        /// shapePoints[0], and finding no candidate makes First() throw InvalidOperationException.
        /// </summary>
        internal static ReferencePoints GetHorizontalReferencePoints(IList<Point> shapePoints, Point point)
        {
            var potentialReferencePoints = new List<ReferencePoints>();
            var decimalPlaces = _decimalPlaces;

            // While fewer than two edges are found, the search retries with one decimal place
            // less, so a line that misses a vertex only by rounding noise still counts. Candidates
            // from earlier passes are kept, and the loop stops after precision 0.
            while (potentialReferencePoints.Count < 2 && decimalPlaces >= 0)
            {
                var prevPoint = shapePoints[0];
                var roundedY = Math.Round(point.Y, decimalPlaces);
                var roundedPrevY = Math.Round(prevPoint.Y, decimalPlaces);
                for (var i = 1; i < shapePoints.Count; i++)
                {
                    var curPoint = shapePoints[i];
                    var roundedCurY = Math.Round(curPoint.Y, decimalPlaces);

                    CheckPointsAndAddReferencePoints(roundedPrevY, roundedY, roundedCurY, prevPoint, curPoint, potentialReferencePoints);

                    prevPoint = curPoint;
                    roundedPrevY = roundedCurY;
                }

                // The closing edge, from the last point back to the first.
                var lastPoint = shapePoints[0];
                var roundedLastY = Math.Round(lastPoint.Y, decimalPlaces);
                CheckPointsAndAddReferencePoints(roundedPrevY, roundedY, roundedLastY, prevPoint, lastPoint, potentialReferencePoints);

                decimalPlaces--;
            }

            decimalPlaces++;
            var referencePoints = potentialReferencePoints.OrderBy(rp => rp.StartPoint.X).ThenBy(rp => rp.EndPoint.X).First();
            var maxRp = potentialReferencePoints.OrderByDescending(rp => rp.EndPoint.X).ThenByDescending(rp => rp.StartPoint.X).First();

            var leftPoint = CalculateReferencePointForY(referencePoints.StartPoint, referencePoints.EndPoint, point);
            // The arguments are swapped, so for a vertical or horizontal edge the fallback X comes
            // from EndPoint rather than StartPoint.
            var rightPoint = CalculateReferencePointForY(maxRp.EndPoint, maxRp.StartPoint, point);

            var retVal = new ReferencePoints { StartPoint = leftPoint, EndPoint = rightPoint };

            return retVal;
        }

        private static void CheckPointsAndAddReferencePoints(double roundedPrevCoordinate, double roundedCoordinate,
                                                             double roundedCurCoordinate, Point prevPoint, Point curPoint,
                                                             List<ReferencePoints> potentialReferencePoints)
        {
            // Both tests are inclusive, so an edge that ends exactly on the line counts, and an
            // edge lying along the line matches as ascending. Either way, the candidate is stored
            // with its lower endpoint first.
            var ascending = roundedPrevCoordinate <= roundedCoordinate && roundedCurCoordinate >= roundedCoordinate;
            var descending = roundedPrevCoordinate >= roundedCoordinate && roundedCurCoordinate <= roundedCoordinate;
            if (ascending)
            {
                AddReferencePoints(prevPoint, curPoint, potentialReferencePoints);
            }
            else if (descending)
            {
                AddReferencePoints(curPoint, prevPoint, potentialReferencePoints);
            }
        }
        private static void AddReferencePoints(Point prevPoint, Point curPoint, List<ReferencePoints> potentialReferencePoints)
        {
            var referencePoints = new ReferencePoints { StartPoint = prevPoint, EndPoint = curPoint };
            if (!potentialReferencePoints.Contains(referencePoints))
            {
                potentialReferencePoints.Add(referencePoints);
            }
        }

        /// <summary>
        /// Intersects the line through point1 and point2 with the horizontal line at point.Y. A
        /// vertical or horizontal edge returns point1.X; any other edge uses x = (y − b) / m.
        /// Example: (0,0) and (10,10) give slope 1 and intercept 0, so point.Y 4 yields (4, 4).
        /// </summary>
        internal static Point CalculateReferencePointForY(Point point1, Point point2, Point point)
        {
            Point retVal;
            if (Math.Round(point2.X, _decimalPlaces) == Math.Round(point1.X, _decimalPlaces) ||
                Math.Round(point2.Y, _decimalPlaces) == Math.Round(point1.Y, _decimalPlaces))
            {
                retVal = new Point(point1.X, point.Y);
            }
            else
            {
                var slope = CalculateSlope(point2, point1);
                var yIntercept = CalculateLinearVerticalOffset(slope, point2, point1);
                var xValue = (point.Y - yIntercept) / slope;
                retVal = new Point(xValue, point.Y);
            }
            return retVal;
        }


        /// <summary>
        /// Maps the figure's bounding box onto bounds. Example: a figure with Left 10 and Width 20,
        /// mapped to bounds with Left 0 and Width 40, gives scaleX 2 and shiftX 0 − 10·2 = −20, so
        /// x 10 goes to 0 and x 30 goes to 40. A figure with zero width or height yields an
        /// infinite or NaN scale.
        /// </summary>
        public static PathFigure ScaleShapeToBounds(PathFigure shape, Rect bounds)
        {
            var shapeGeometry = new PathGeometry(new List<PathFigure> { shape }); //using this because it's very convenient to have the 'Bounds' property

            if (shapeGeometry.Bounds == bounds)
            {
                // An exact match returns the input figure itself.
                return shape; //no work to do
            }

            var scaleX = CalculateScaleX(bounds, shapeGeometry);
            var scaleY = CalculateScaleY(bounds, shapeGeometry);

            var shiftX = CalculateShiftX(bounds, shapeGeometry);
            var shiftY = CalculateShiftY(bounds, shapeGeometry);

            var shapeGeometryList = new List<PathGeometry> { shapeGeometry };
            GeometryHelpers.ScaleAndTranslatePathGeometryList(shapeGeometryList, scaleX, scaleY, shiftX, shiftY);

            // Reads the figure back from the list after GeometryHelpers has processed it.
            return shapeGeometryList[0].Figures[0];
        }

        
        /// <summary>
        /// Moves the point along one axis only. With applyToX, its fraction across the geometry's
        /// width becomes the same fraction between the left and right outline points on its row.
        /// Example: bounds with Left 0 and Width 100, a point at X 25 (0.25), and boundaries at X
        /// 10 and 50 give 10 + 0.25·40 = 20, a shift of −5. shapePoints should hold the outline's
        /// points; shapeGeometry supplies the bounds.
        /// </summary>
        public static Point TransformPoint(Point point, IList<Point> shapePoints, PathGeometry shapeGeometry, bool applyToX)
        {
            double shiftX = 0;
            double shiftY = 0;

            if (applyToX)
            {
                var referencePoints = GetHorizontalReferencePoints(shapePoints, point);
                shiftX = CalculateShiftX(point, shapeGeometry, referencePoints);
            }
            else
            {
                var referencePoints = GetVerticalReferencePoints(shapePoints, point);
                shiftY = CalculateShiftY(point, shapeGeometry, referencePoints);
            }
            var transformedPoint = new TranslateTransform(shiftX, shiftY);
            var retVal = transformedPoint.Transform(point);

            return retVal;
        }

        /// <summary>
        /// Uses only the first two crossings on each line. Left is the larger of the two first X
        /// values and right is the smaller of the two second ones, so the rectangle lies within
        /// both spans. Example: top crossings 10 and 90 with bottom crossings 20 and 80 give left
        /// 20, right 80 and width 60.
        /// </summary>
        public static Rect GetRectForTopAndBottom(IList<Point> points, double top, double bottom)
        {
            var xValuesForTopEdge = GetAllXForIntersections(top, points);
            var xValuesForBottomEdge = GetAllXForIntersections(bottom, points);

            Rect retVal;

            if (xValuesForTopEdge.Count >= 2 && xValuesForBottomEdge.Count >= 2)
            {
                var left = xValuesForTopEdge[0] > xValuesForBottomEdge[0] ? xValuesForTopEdge[0] : xValuesForBottomEdge[0];
                var right = xValuesForTopEdge[1] < xValuesForBottomEdge[1] ? xValuesForTopEdge[1] : xValuesForBottomEdge[1];

                var width = right - left;
                var height = bottom - top;

                // Rect rejects a negative width or height with ArgumentException; that happens
                // when the spans don't overlap or bottom lies above top, and it is rethrown as
                // InvalidOperationException.
                try
                {
                    retVal = new Rect(left, top, width, height);
                }
                catch
                {
                    throw new InvalidOperationException(
                        string.Format(
                            "The horizontal lines at y-coordinate {0} or y-coordinate {1} do not contain a rectangle suitable for text entry!",
                            top, bottom));
                }
            }
            else
            {
                // Reached when either line has fewer than two crossings.
                throw new InvalidOperationException(
                    string.Format(
                        "The horizontal lines at y-coordinate {0} or y-coordinate {1} do not intersect the shape!", top,
                        bottom));
            }

            return retVal;
        }

        /// <summary>
        /// The same search as GetHorizontalReferencePoints with X and Y swapped. Edges whose X
        /// range contains the point's X are intersected at point.X. The top point comes from the
        /// candidate with the smallest StartPoint.Y, and the bottom point from the one with the
        /// largest EndPoint.Y.
        /// </summary>
        internal static ReferencePoints GetVerticalReferencePoints(IList<Point> shapePoints, Point point)
        {
            var potentialReferencePoints = new List<ReferencePoints>();
            var decimalPlaces = _decimalPlaces;

            while (potentialReferencePoints.Count < 2 && decimalPlaces >= 0)
            {
                var prevPoint = shapePoints[0];
                var roundedX = Math.Round(point.X, decimalPlaces);
                var roundedPrevX = Math.Round(prevPoint.X, decimalPlaces);
                for (var i = 1; i < shapePoints.Count; i++)
                {
                    var curPoint = shapePoints[i];
                    var roundedCurX = Math.Round(curPoint.X, decimalPlaces);

                    CheckPointsAndAddReferencePoints(roundedPrevX, roundedX, roundedCurX, prevPoint, curPoint, potentialReferencePoints);
                    prevPoint = curPoint;
                    roundedPrevX = roundedCurX;
                }

                var lastPoint = shapePoints[0];
                var roundedLastX = Math.Round(lastPoint.X, decimalPlaces);
                CheckPointsAndAddReferencePoints(roundedPrevX, roundedX, roundedLastX, prevPoint, lastPoint, potentialReferencePoints);

                decimalPlaces--;
            }

            decimalPlaces++;
            var referencePoints = potentialReferencePoints.OrderBy(rp => rp.StartPoint.Y).ThenBy(rp => rp.EndPoint.Y).First();
            var maxRp = potentialReferencePoints.OrderByDescending(rp => rp.EndPoint.Y).ThenByDescending(rp => rp.StartPoint.Y).First();

            var topPoint = CalculateReferencePointForX(referencePoints.StartPoint, referencePoints.EndPoint, point);
            var bottomPoint = CalculateReferencePointForX(maxRp.EndPoint, maxRp.StartPoint, point);

            var retVal = new ReferencePoints { StartPoint = topPoint, EndPoint = bottomPoint };

            return retVal;
        }

        /// <summary>
        /// Intersects the edge with the vertical line at point.X using y = m·x + b. Only a vertical
        /// edge needs the fallback to point1.Y, because a horizontal edge has slope 0 and simply
        /// yields b.
        /// </summary>
        internal static Point CalculateReferencePointForX(Point point1, Point point2, Point point)
        {
            Point retVal;
            if (Math.Round(point2.X, _decimalPlaces) == Math.Round(point1.X, _decimalPlaces))
            {
                retVal = new Point(point.X, point1.Y);
            }
            else
            {
                var slope = CalculateSlope(point2, point1);
                var yIntercept = CalculateLinearVerticalOffset(slope, point2, point1);
                var yValue = slope * point.X + yIntercept;
                retVal = new Point(point.X, yValue);
            }
            return retVal;
        }

        /// <summary>
        /// X values where the outline crosses y, sorted ascending, including the edge from the last
        /// point back to the first.
        /// </summary>
        private static IList<double> GetAllXForIntersections(double y, IList<Point> points)
        {
            var xValues = new List<double>();
            Point? prevPoint = null;
            // Appending the first point closes the ring. The crossing test is half-open: a vertex
            // lying exactly on y is counted once, on the edge leaving it, and an edge lying along
            // y is not counted at all.
            foreach (var curPoint in points.Concat(points.Take(1)))
            {
                if(prevPoint != null)
                {
                    if(prevPoint.Value.Y <= y && curPoint.Y > y || prevPoint.Value.Y >= y && curPoint.Y < y)
                    {
                        var slope = CalculateSlope(prevPoint.Value, curPoint);
                        double xValue;
                        // A vertical edge has infinite slope. The crossing test guarantees that
                        // its Y ends differ, so the slope is never NaN here, and the edge's own X
                        // is used.
                        if (double.IsInfinity(slope))
                        {
                            xValue = curPoint.X;
                        }
                        else
                        {
                            var yIntercept = CalculateLinearVerticalOffset(slope, prevPoint.Value, curPoint);
                            xValue = (y - yIntercept)/slope;
                        }
                        
                        xValues.Add(xValue);
                    }
                }
                prevPoint = curPoint;
            }
            xValues.Sort();
            return xValues;
        }

        /// <summary>
        /// dy / dx between the points; a vertical pair gives ±Infinity, and identical points give
        /// NaN.
        /// </summary>
        private static double CalculateSlope(Point point2, Point point1)
        {
            var pointDiff = point2 - point1;
            var retVal = pointDiff.Y / pointDiff.X;
            return retVal;
        }

        /// <summary>
        /// Returns the intercept b = y − m·x, taken from the endpoint with the larger X (point1
        /// when both X values are equal); either endpoint gives the same b on a non-vertical line.
        /// </summary>
        private static double CalculateLinearVerticalOffset(double slope, Point point2, Point point1)
        {
            var maxX = point2.X > point1.X ? point2.X : point1.X;
            var minY = point2.X > point1.X ? point2.Y : point1.Y;
            var retVal = minY - maxX * slope;
            return retVal;
        }

        private static double CalculateShiftX(Point point, PathGeometry shapeGeometry, ReferencePoints referencePoints)
        {
            // The point's position as a fraction of the bounds' width, applied to the span between
            // the two reference points; the result is the offset to add to point.X.
            var curPointLocPerc = (point.X - shapeGeometry.Bounds.Left) / shapeGeometry.Bounds.Width;
            var calculatedXPoint = referencePoints.StartPoint.X + curPointLocPerc * (referencePoints.EndPoint.X - referencePoints.StartPoint.X);

            var retVal = calculatedXPoint - point.X;
            return retVal;
        }

        private static double CalculateShiftX(Rect bounds, PathGeometry shapeGeometry)
        {
            // Chosen so that, after scaling about the origin, the shape's left edge lands on
            // bounds.Left.
            var scaleX = bounds.Width / shapeGeometry.Bounds.Width;
            var retVal = bounds.Left - (shapeGeometry.Bounds.Left * scaleX);
            return retVal;
        }
        
        private static double CalculateShiftY(Point point, PathGeometry shapeGeometry, ReferencePoints referencePoints)
        {
            // The vertical counterpart of the X shift: the point's fraction of the bounds' height,
            // placed between the top and bottom reference points.
            var curPointLocPerc = (point.Y - shapeGeometry.Bounds.Top) / shapeGeometry.Bounds.Height;
            var calculatedYPoint = referencePoints.StartPoint.Y + curPointLocPerc * (referencePoints.EndPoint.Y - referencePoints.StartPoint.Y);

            var retVal = calculatedYPoint - point.Y;
            return retVal;
        }
        
        private static double CalculateShiftY(Rect bounds, PathGeometry shapeGeometry)
        {
            var scaleY = bounds.Height / shapeGeometry.Bounds.Height;
            var retVal = bounds.Top - (shapeGeometry.Bounds.Top * scaleY);
            return retVal;
        }

        private static double CalculateScaleY(Rect bounds, PathGeometry shapeGeometry)
        {
            var retVal = bounds.Height / shapeGeometry.Bounds.Height;
            return retVal;
        }
        
        private static double CalculateScaleX(Rect bounds, PathGeometry shapeGeometry)
        {
            var retVal = bounds.Width / shapeGeometry.Bounds.Width;
            return retVal;
        }

        #region Point Collection Helpers
        
        /// <summary>
        /// The callers' as casts yield null for other segment types, so each segment is handled by
        /// at most one of these two helpers.
        /// </summary>
        private static void AddPolyLineSegmentPoints(PolyLineSegment segment, List<Point> pointsList)
        {
            if (segment != null)
            {
                pointsList.AddRange(segment.Points);
            }
        }

        private static void AddLineSegmentPoint(LineSegment segment, List<Point> pointsList)
        {
            if (segment != null)
            {
                pointsList.Add(segment.Point);
            }
        }
        #endregion
    }
}
