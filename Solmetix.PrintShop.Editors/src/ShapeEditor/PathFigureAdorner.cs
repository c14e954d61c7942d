/*
 * Puts draggable handles over the points of one PathFigure of an adorned Path and moves those
 * points on drag, keeping them within bounds set by the drawing canvas. The constructor stores the
 * canvas and figure, creates the shared pen once, then builds the handles; Update rebuilds them
 * after the figure's segments change. A drag writes the new coordinate into the figure through the
 * matching thumb, invalidates layout and rendering, and reports the rounded point to the canvas
 * through FirePositionChanged. OnRender draws orange guide lines between Bezier control points and
 * their anchors, and ArrangeOverride centres each thumb on its point.
 */
using Solmetix.PrintShop.SKUs;
using System;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;

namespace Solmetix.PrintShop.Editors.ShapeEditor
{
    public class PathFigureAdorner: Adorner
    {
        /// <summary>
        /// Shared by every adorner instance; created and frozen by the first call to
        /// SetupResources.
        /// </summary>
        static Pen mRenderPen;

        /// <summary>
        /// Static, so only the first adorner ever built creates the pen.
        /// </summary>
        static bool mIsInitialized = false;

        /// <summary>
        /// Holds the thumbs; VisualChildrenCount and GetVisualChild expose them so WPF measures,
        /// arranges, renders and hit-tests them as children of this adorner.
        /// </summary>
        protected VisualCollection mVisualChildren;

        protected PathFigure mPathFigure = null;

        /// <summary>
        /// When false, BuildThumbs creates no control-point thumbs (points 1 and 2) for Bezier
        /// segments; nothing shown here changes it.
        /// </summary>
        protected bool mShowControlPoints = true;
        protected DrawingCanvas mDrawCanvas;

        protected override int VisualChildrenCount { get { return mVisualChildren.Count; } }

        protected override Visual GetVisualChild(int index)
        {
            return mVisualChildren[index];
        }

        //public adorner constructor 
        public PathFigureAdorner(UIElement adornedElement, DrawingCanvas iDrawCanvas,
            PathFigure iPathFigure)
            : base(adornedElement)
        {
            mDrawCanvas = iDrawCanvas;
            mPathFigure = iPathFigure;
            SetupResources();

            // Must exist before SetupVisualChildren runs, since that method returns early while
            // the collection is null.
            mVisualChildren = new VisualCollection(this);
            SetupVisualChildren();
        }

        public PathFigure PathFigure{ get { return mPathFigure; } }

        protected void SetupResources()
        {
            //only initialize resources once:
            if (!mIsInitialized)
            {
                mRenderPen = new Pen(new SolidColorBrush(Colors.Orange), 1);
                // A frozen pen cannot be modified, so one instance can be reused by the renders of
                // all adorners.
                mRenderPen.Freeze();
                mIsInitialized = true;
            }
        }


        /// <summary>
        /// Rebuilds every thumb from the current figure, so thumbs match segments that were added
        /// or removed since the last build.
        /// </summary>
        public void Update()
        {
            SetupVisualChildren();
            InvalidateMeasure();
            InvalidateVisual();
        }

        protected void SetupVisualChildren()
        {
            // Only a Path gets thumbs; any other adorned element leaves this adorner with no
            // children.
            System.Windows.Shapes.Path _targetShape = this.AdornedElement as System.Windows.Shapes.Path;
            if (_targetShape == null)
            {
                return;
            }

            System.Windows.Media.Geometry _currentGeometry = _targetShape.Data;

            if (mVisualChildren == null)
            {
                return;
            }
            // Old thumbs are dropped before rebuilding, so repeated calls do not stack duplicates.
            mVisualChildren.Clear();
            //redo everything
            if (mPathFigure == null || mPathFigure.Segments == null)
            {
                return;
            }


            // In a closed figure the last segment ends at the start point, so the start thumb
            // stands for its end. Example: start (10,10), a line to (50,10), then a Bezier ending
            // at (10,10) gives a start thumb, a line thumb at (50,10) and two control thumbs, with
            // the Bezier stored as the start thumb's LastSegment.
            bool _isLastSegment = false;
            // Built first, so it is always the first child when the build succeeds.
            ThumbStartPoint _startPointThumb = BuildStartPointThumb(mPathFigure);
            // The previous handled segment, passed to Bezier thumbs as their sibling; null while
            // handling the first segment.
            PathSegment _pathSegment = null;
            for (int i = 0; i < mPathFigure.Segments.Count; i++)
            {
                _isLastSegment = mPathFigure.IsClosed  && (i == mPathFigure.Segments.Count - 1);

                // Exact type match: segments of any other type get no thumbs and do not become the
                // sibling of the next Bezier.
                if (typeof(LineSegment) == mPathFigure.Segments[i].GetType())
                {
                    LineSegment _LS = mPathFigure.Segments[i] as LineSegment;
                    if (_isLastSegment)
                    {
                        //only add the last thumb to start point
                        _startPointThumb.LastSegment = _LS;
                    }
                    else
                    {
                        BuildThumb(mPathFigure, _LS);
                    }
                    _pathSegment = _LS;
                }
                else if (typeof(BezierSegment) == mPathFigure.Segments[i].GetType())
                {
                    BezierSegment _BS = mPathFigure.Segments[i] as BezierSegment;
                    if (_isLastSegment)
                    {
                        // A closing Bezier keeps its end-point thumb unless Point3 exactly equals
                        // the start point.
                        _isLastSegment =  _BS.Point3.Equals(mPathFigure.StartPoint);
                    }

                    BuildThumbs(mPathFigure, _BS, _pathSegment, _isLastSegment);
                    if (_isLastSegment)
                    {
                        _startPointThumb.LastSegment = _BS;
                    }
                    _pathSegment = _BS;
                }
            }
        }
        //build points as needed 
        protected ThumbStartPoint BuildStartPointThumb(PathFigure iPF)
        {
            // The thumb is only wired and added when the factory returns one.
            ThumbStartPoint _TS = ThumbStartPoint.SBuildThumb(mDrawCanvas, iPF);
            if (_TS != null)
            {
                _TS.DragDelta += new System.Windows.Controls.Primitives.DragDeltaEventHandler(this.Thumb_DragDelta);
                mVisualChildren.Add(_TS);
             }
            return _TS;
        }

        protected ThumbLine BuildThumb(PathFigure iPF, LineSegment iLS)
        {
            ThumbLine _TL = ThumbLine.SBuildThumb(mDrawCanvas, iPF, iLS);
            if (_TL != null)
            {
                _TL.DragDelta += new System.Windows.Controls.Primitives.DragDeltaEventHandler(this.Thumb_DragDelta);
                mVisualChildren.Add(_TL);
            }
            return _TL;
        }

        /// <summary>
        /// Point numbers 1 and 2 are control points and 3 is the end point; returns the last thumb
        /// built, which is null when none was.
        /// </summary>
        protected ThumbBezier BuildThumbs(PathFigure iPF, BezierSegment iBS, PathSegment iSiblingSegment, bool iSkipLastPoint)
        {
            ThumbBezier _TB = null;
            if (mShowControlPoints)
            {
                _TB = ThumbBezier.SBuildThumb(mDrawCanvas, iPF, iBS, 1, iSiblingSegment);
                if (_TB != null)
                {
                    _TB.DragDelta += new System.Windows.Controls.Primitives.DragDeltaEventHandler(this.Thumb_DragDelta);
                    mVisualChildren.Add(_TB);
                }

                _TB = ThumbBezier.SBuildThumb(mDrawCanvas, iPF, iBS, 2, iSiblingSegment);
                if (_TB != null)
                {
                    _TB.DragDelta += new System.Windows.Controls.Primitives.DragDeltaEventHandler(this.Thumb_DragDelta);
                    mVisualChildren.Add(_TB);
                }
            }

            if (!iSkipLastPoint)
            {
                _TB = ThumbBezier.SBuildThumb(mDrawCanvas, iPF, iBS, 3, iSiblingSegment);
                if (_TB != null)
                {
                    _TB.DragDelta += new System.Windows.Controls.Primitives.DragDeltaEventHandler(this.Thumb_DragDelta);
                    mVisualChildren.Add(_TB);
                }
            }

            return _TB;
        }


        void Thumb_DragDelta(object sender, System.Windows.Controls.Primitives.DragDeltaEventArgs e)
        {
            // Drag events with no movement change nothing and are not reported.
            if (e.HorizontalChange != 0 || e.VerticalChange != 0)
            {
                // Sentinel meaning no thumb type matched; it prevents the position report at the
                // end.
                System.Windows.Point _newPoint = new Point(-500, -500);
                ThumbStartPoint _TThumb = sender as ThumbStartPoint;
                if (_TThumb != null)
                {
                    _newPoint = _TThumb.StartPoint;
                    _newPoint.X += e.HorizontalChange;
                    _newPoint.Y += e.VerticalChange;
                    // Anchor points must stay inside the canvas; a rejected step leaves the point
                    // where it was.
                    if (this.IsPointAllowed(_newPoint))
                    {
                        _TThumb.StartPoint = _newPoint;
                    }
                }
                ThumbLine _LThumb = sender as ThumbLine;
                if (_LThumb != null)
                {
                    _newPoint = _LThumb.LineSegment.Point;
                    _newPoint.X += e.HorizontalChange;
                    _newPoint.Y += e.VerticalChange;
                    if (this.IsPointAllowed(_newPoint))
                    {
                        _LThumb.LineSegment.Point = _newPoint;
                    }
                }
                ThumbBezier _BThumb = sender as ThumbBezier;
                if (_BThumb != null)
                {
                    _newPoint = _BThumb.GetThumbPoint(_BThumb.PointNumber);
                    _newPoint.X += e.HorizontalChange;
                    _newPoint.Y += e.VerticalChange;
                    // Control points get a wider range than anchors, see IsControlPointAllowed.
                    if (_BThumb.IsControlPoint)
                    {
                        if (this.IsControlPointAllowed(_newPoint))
                        {
                            _BThumb.SetThumbPoint(_BThumb.PointNumber, _newPoint);
                        }
                    }
                    else
                    {
                        if (this.IsPointAllowed(_newPoint))
                        {
                            _BThumb.SetThumbPoint(_BThumb.PointNumber, _newPoint);
                        }
                    }
                }
                // Re-runs OnRender only for start-point and Bezier thumbs, whose moves can shift
                // the guide lines.
                if (_TThumb != null || _BThumb != null)
                {
                    this.InvalidateVisual();
                }
                // The arrange pass re-centres the moved thumb on its new point.
                this.InvalidateMeasure();//for the arrange action
                if (_newPoint.X != -500 && _newPoint.Y != -500)
                {
                    // Only the reported value is rounded: a point at (12.6, 40.4) is reported as
                    // (13, 40) while the figure keeps the unrounded coordinates.
                    _newPoint.X = Math.Round(_newPoint.X);
                    _newPoint.Y = Math.Round(_newPoint.Y);
                    mDrawCanvas.FirePositionChanged(_newPoint, true);
                }
            }
        }

        protected bool IsPointAllowed(System.Windows.Point iPoint)
        {
            System.Windows.IInputElement _parentElement = this.AdornedElement;
            // Bounds are inclusive: on a 200 by 100 canvas, (200, 100) is accepted and (200.5, 0)
            // is rejected.
            if (iPoint.X >= 0
                 && iPoint.X <= mDrawCanvas.Width
                && iPoint.Y >= 0
                 && iPoint.Y <= mDrawCanvas.Height)
            {
                return true;
            }
            return false;
        }
        protected bool IsControlPointAllowed(System.Windows.Point iPoint)
        {
            // Same rectangle as IsPointAllowed, widened by ControlPointLimit on every side.
            if (iPoint.X >= -Constants.ControlPointLimit
                 && iPoint.X <= mDrawCanvas.Width + Constants.ControlPointLimit
                && iPoint.Y >= -Constants.ControlPointLimit
             && iPoint.Y <= mDrawCanvas.Height + Constants.ControlPointLimit)
            {
                return true;
            }
            return false;
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            base.OnRender(drawingContext);
            ThumbBezier _bezierThumb;
            // For each control thumb a guide line is drawn: point 1 connects to point 0, the
            // segment's start, and point 2 to point 3, its end.
            for (int i = 0; i < mVisualChildren.Count; i++)
            {
                _bezierThumb = mVisualChildren[i] as ThumbBezier;
                if (_bezierThumb != null)
                {
                    if (_bezierThumb.PointNumber == 1)
                    {
                        drawingContext.DrawLine(mRenderPen, _bezierThumb.GetThumbPoint(0), _bezierThumb.GetThumbPoint(1));
                    }
                    else if (_bezierThumb.PointNumber == 2)
                    {
                        drawingContext.DrawLine(mRenderPen, _bezierThumb.GetThumbPoint(2), _bezierThumb.GetThumbPoint(3));
                    }
                }
            }
        }
        
        protected override Size ArrangeOverride(Size finalSize)
        {
            ThumbBase _T;
            for (int i = 0; i < mVisualChildren.Count; i++)
            {
                _T = mVisualChildren[i] as ThumbBase;
                if (_T != null)
                {
                    // A square of side 2 × RenderRadius centred on the thumb point: a thumb at
                    // (30, 40) with radius r gets the rect (30 − r, 40 − r, 2r, 2r).
                    _T.Arrange(new Rect(_T.GetThumbPoint().X - Constants.RenderRadius
                                    , _T.GetThumbPoint().Y - Constants.RenderRadius
                            , Constants.RenderRadius * 2, Constants.RenderRadius * 2));
                }
            }
            // The adorner keeps the full size it was given; only the thumbs are repositioned.
            return finalSize;
        }
    }
}
