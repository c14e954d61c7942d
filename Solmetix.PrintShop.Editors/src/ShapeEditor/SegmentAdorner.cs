using System;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows;
using System.Windows.Shapes;

namespace Solmetix.PrintShop.Editors.ShapeEditor
{
    /// <summary>
    /// Draws a half-transparent cyan 5-pixel stroke over one segment of the adorned Path's
    /// PathGeometry, located by figure and segment index.
    /// </summary>
    public class SegmentAdorner : Adorner
    {
        /// <summary>
        /// Shared by every instance. They are created once by the first constructor and frozen, so
        /// they cannot change afterwards.
        /// </summary>
        private static Brush mBrush;
        private static Pen mRenderPen;
        private static bool mIsInitialized;

        private PathGeometry mPathGeom;
        protected int mFigureIdx = -1;
        protected int mSegmentIdx = -1;
        /// <summary>
        /// Becomes false only after a BezierSegment is found at the index.
        /// </summary>
        protected bool mIsLine = true;

        public SegmentAdorner(
            UIElement adornedElement,
            int iFigureIndex,
            int iSegmentIndex)
            : base(adornedElement)
        {
            //-- Don't let the user interact with this control
            this.IsHitTestVisible = false;

            //-- Store the figure and segment index
            mFigureIdx = iFigureIndex;
            mSegmentIdx = iSegmentIndex;

            //-- Initialize static members
            if (!mIsInitialized)
            {
                mBrush = new SolidColorBrush(Color.FromArgb(128, 0, 255, 255));
                mBrush.Freeze();
                mRenderPen = new Pen(mBrush, 5.0);
                mRenderPen.Freeze();

                mIsInitialized = true;
            }

            Setup();
        }

        /// <summary>
        /// Call after the path data changes. If the indices no longer fit, the earlier highlight
        /// geometry stays as it was.
        /// </summary>
        public void Update()
        {
            Setup();
        }

        public int PathFigureIndex
        {
            get
            {
                return mFigureIdx;
            }
        }

        public int PathSegmentIndex
        {
            get
            {
                return mSegmentIdx;
            }
        }

        public bool IsLine
        {
            get
            {
                return mIsLine;
            }
        }

        // Builds the highlight geometry from the adorned path's segment.
        protected void Setup()
        {
            //-- Next, sync up with the adorned path. Look up figure and segments from the adorned element.
            Path adornedPath = AdornedElement as Path;
            // The adorned element must be a Path, or this throws NullReferenceException. Data that
            // is not a PathGeometry builds nothing.
            PathGeometry pathGeom = adornedPath.Data as PathGeometry;

            //-- Verify that the figure and segment index are still valid.
            if (pathGeom != null && mFigureIdx >= 0 && mFigureIdx < pathGeom.Figures.Count &&
                mSegmentIdx >= 0 && mSegmentIdx < pathGeom.Figures[mFigureIdx].Segments.Count)
            {
                //-- Build the path
                PathFigure pathFig = new PathFigure();
                pathFig.IsClosed = false;

                //-- If mSegmentIdx==0 then the start point will be the first point of the figure
                if (mSegmentIdx == 0)
                {
                    // A copied segment holds only its end points, so the figure must start where
                    // the previous segment ended.
                    pathFig.StartPoint = pathGeom.Figures[mFigureIdx].StartPoint;
                }
                //-- Else, get the previous segment and set the start point based
                //-- on the type of the previous segment.
                else if (pathGeom.Figures[mFigureIdx].Segments[mSegmentIdx - 1] as LineSegment != null)
                {
                    pathFig.StartPoint =
                        (pathGeom.Figures[mFigureIdx].Segments[mSegmentIdx - 1] as LineSegment).Point;
                }
                else if (pathGeom.Figures[mFigureIdx].Segments[mSegmentIdx - 1] as PolyLineSegment != null)
                {
                    PolyLineSegment polySeg = pathGeom.Figures[mFigureIdx].Segments[mSegmentIdx - 1] as PolyLineSegment;
                    // Assumes the previous polyline has at least one point.
                    pathFig.StartPoint = polySeg.Points[polySeg.Points.Count - 1];
                }
                else if (pathGeom.Figures[mFigureIdx].Segments[mSegmentIdx - 1] as BezierSegment != null)
                {
                    pathFig.StartPoint =
                        (pathGeom.Figures[mFigureIdx].Segments[mSegmentIdx - 1] as BezierSegment).Point3;
                }

                //-- Now copy the current (mSegmentIdx) segment.
                if (pathGeom.Figures[mFigureIdx].Segments[mSegmentIdx] as LineSegment != null)
                {
                    // Cloned so the highlight never shares a segment object with the adorned path.
                    pathFig.Segments.Add(
                        ((pathGeom.Figures[mFigureIdx].Segments[mSegmentIdx] as LineSegment).Clone()));

                }
                else if (pathGeom.Figures[mFigureIdx].Segments[mSegmentIdx] as PolyLineSegment != null)
                {
                    pathFig.Segments.Add(
                        ((pathGeom.Figures[mFigureIdx].Segments[mSegmentIdx] as PolyLineSegment).Clone()));
                }
                else if (pathGeom.Figures[mFigureIdx].Segments[mSegmentIdx] as BezierSegment != null)
                {
                    mIsLine = false;
                    pathFig.Segments.Add(
                        ((pathGeom.Figures[mFigureIdx].Segments[mSegmentIdx] as BezierSegment).Clone()));
                }

                // Other segment types add nothing, so the earlier geometry is kept.
                if (pathFig.Segments.Count > 0)
                {
                    mPathGeom = new PathGeometry();
                    mPathGeom.FillRule = FillRule.Nonzero;
                    mPathGeom.Figures.Add(pathFig);
                }

                //-- Request a re-draw of this adorner
                this.InvalidateVisual();
            }
        }

        protected override void OnRender(System.Windows.Media.DrawingContext drawingContext)
        {
            base.OnRender(drawingContext);

            drawingContext.DrawGeometry(
                mBrush,
                mRenderPen,
                mPathGeom);
        }

    }
}
