/*
 * Hosts an editable shape made of line and Bezier path segments inside a single Path at the canvas
 * origin, and keeps the visible selection in the adorner layer. Mouse clicks and the context menu
 * hit-test the geometry to find a figure and segment index, and the edit methods then insert,
 * convert or delete segments at those indices. After every edit, the figure's highlight is
 * refreshed and the segment highlight is rebuilt, because the segment adorner stores indices
 * rather than objects. Open and Save go through NormalizedStringToPathGeometryConverter using the
 * canvas Width and Height. Aspect-ratio changes resize the canvas between a Save and a reload.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;

using Solmetix.UI.Editors.EventArguments;
using Solmetix.Common.Utilities;
using Solmetix.Controls;

namespace Solmetix.PrintShop.Editors.ShapeEditor
{
    public partial class DrawingCanvas : Canvas
    {
        /// <summary>
        /// Raised by FirePositionChanged; mouse moves report the pointer position rounded to whole
        /// units.
        /// </summary>
        public event EventHandler<PointChangedEventArgs> PointChanged;

        private Path mPath;
        private PathGeometry mPathGeom;
        /// <summary>
        /// The stroke is centred on the path and is 8 wide, so a click counts as on a segment when
        /// it lands within about 4 units of it.
        /// </summary>
        private Pen mHitTestPen;
        /// <summary>
        /// Figures currently highlighted by a PathFigureAdorner; selection code adds to and removes
        /// from this list alongside the adorner layer.
        /// </summary>
        private List<PathFigure> mSelectedPathFigureList;

        /// <summary>
        /// Aspect ratio last applied to the canvas size; it starts at 1.0, so a first request for
        /// 1.0 leaves the size untouched.
        /// </summary>
        private double mAspectRatio = 1.0f;
        /// <summary>
        /// Full canvas size, recorded once on Loaded; SetupAspectRatio shrinks one side of this box
        /// and never enlarges it.
        /// </summary>
        private double mOrigMaxWidth = 100.0f;
        private double mOrigMaxHeight = 100.0f;
        /// <summary>
        /// Null means no segment is selected; its figure and segment indices drive the public edit
        /// commands below.
        /// </summary>
        private SegmentAdorner mSelectedSegmentAdorner;
        /// <summary>
        /// Position of the last single left click; InsertLineSegment() and InsertCurveSegment()
        /// insert a new segment ending here.
        /// </summary>
        private Point mSelectedPoint;

        /// <summary>
        /// Captured when the context menu opens, because by the time a menu item is clicked the
        /// pointer sits over the menu; -1 indices mean nothing was hit.
        /// </summary>
        private Point mContextMenuHitPoint;
        int mContextMenuPathFigureIdx = -1;
        int mContextMenuSegmentIdx = -1;

        protected string mTestString = String.Empty;
        public DrawingCanvas()
            : base()
        {
            // Loads the XAML part of the class, which supplies the context menu items referenced
            // in ContextMenu_Opened.
            InitializeComponent();

            // create hittest pen
            mHitTestPen = new Pen( Brushes.Black, 8 );
            
            // holds all selected path figures boundaries
            mSelectedPathFigureList = new List<PathFigure>();
            
            // create main drawing path
            InitializePath();

            // later initialization
            Loaded += new RoutedEventHandler(DrawingCanvas_Loaded);
        }

        /// <summary>
        /// Runs once: the handler detaches itself, then records the laid-out Width and Height as
        /// the maximum size used for aspect-ratio scaling; until then the 100 by 100 defaults
        /// apply.
        /// </summary>
        void DrawingCanvas_Loaded(object sender, RoutedEventArgs e)
        {
            //  cleanup
            Loaded -= new RoutedEventHandler(DrawingCanvas_Loaded);

            mOrigMaxWidth = Width;
            mOrigMaxHeight = Height;
        }

        /// <summary>
        /// True only when a geometry exists and holds at least one figure.
        /// </summary>
        public bool HasShape
        {
            get
            {
                if ((mPath != null) && (mPathGeom != null) && (mPathGeom.Figures.Count > 0))
                    return true;
                return false;
            }
        }

        public bool HasSelection
        {
            get
            {
                return (mSelectedSegmentAdorner != null);
            }
        }

        /// <summary>
        /// IsLine on the selected adorner decides which conversion command is allowed: line to
        /// curve here, curve to line in HasCurveSelection.
        /// </summary>
        public bool HasLineSelection
        {
            get
            {
                if (mSelectedSegmentAdorner != null && mSelectedSegmentAdorner.IsLine == true)
                    return true;
                return false;
            }
        }

        public bool HasCurveSelection
        {
            get
            {
                if (mSelectedSegmentAdorner != null && mSelectedSegmentAdorner.IsLine == false)
                    return true;
                return false;
            }
        }

        /// <summary>
        /// Requires more than two segments in the selected figure, so a figure of 3 segments can
        /// lose one and keep 2. DeleteSegment itself does not check this; instead it drops the
        /// whole figure once one segment or fewer remains.
        /// </summary>
        public bool CanDelete
        {
            get
            {
                if (HasSelection)
                {
                    PathFigure fig = PathFigureFromIndex(mSelectedSegmentAdorner.PathFigureIndex);
                    if (fig != null && fig.Segments.Count > 2)
                        return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Tests the figures in order and returns the first one whose fill, stroke, or both contain
        /// the point, or null. Each figure is cloned into its own Nonzero geometry so that
        /// overlapping figures cannot change one another's fill result, and the live figure is not
        /// added to a second geometry. The caller gets back the original figure from mPathGeom, not
        /// the clone.
        /// </summary>
        protected PathFigure HitTestPathFigure(Point iPt, bool iCheckFill, bool iCheckStroke)
        {
            PathFigure hitFig = null;

            if (mPathGeom != null)
            {
                // cycle through path figures...
                for (int figIdx = 0; figIdx < mPathGeom.Figures.Count; figIdx++)
                {
                    // clone the path figure and use it to hit test
                    PathFigure fig = mPathGeom.Figures[figIdx].Clone();
                    
                    // equivalent of boundary type path
                    PathGeometry geom = new PathGeometry();
                    geom.FillRule = FillRule.Nonzero;
                    geom.Figures.Add(fig);

                    // hit test to see if point lies within
                    if (( iCheckFill && geom.FillContains(iPt) ) ||
                                (iCheckStroke && geom.StrokeContains(mHitTestPen, iPt)))
                    {
                        hitFig = mPathGeom.Figures[figIdx];
                        break;
                    }
                }
            }

            return hitFig;
        }

        /// <summary>
        /// Finds the segment under a point and writes its figure and segment indices, or -1 for
        /// both when nothing is hit; any values passed in are overwritten. A PathSegment stores
        /// only its end point, so each segment is tested as a one-segment figure that starts at the
        /// running end of the previous one. Example: start (0,0), a line to (10,0), then a Bezier
        /// ending at (10,10). The Bezier is tested from (10,0).
        /// </summary>
        protected void HitTestSegment(Point iPt, ref int ioPathFigureIndex, ref int ioSegmentIndex)
        {
            ioPathFigureIndex = -1;
            ioSegmentIndex = -1;

            if (mPathGeom != null)
            {
                Point startPt;
                PathFigure fig;
                PathGeometry geom = new PathGeometry();
                geom.FillRule = FillRule.Nonzero;

                // cycle through path figures...
                for (int figIdx = 0; figIdx < mPathGeom.Figures.Count; figIdx++)
                {
                    // each figure has a starting point from which we can build using the segment information
                    startPt = mPathGeom.Figures[figIdx].StartPoint;
                    
                    // cycle through path segments...
                    for (int segIdx = 0; segIdx < mPathGeom.Figures[figIdx].Segments.Count; segIdx++)
                    {
                        // re-initialize geometry to use for hit testing
                        geom.Figures.Clear();

                        // construct path figure by createing path segment using strok tolerance
                        // then hit test to see if the point lies withing the stroke diameter
                        fig = new PathFigure();
                        fig.StartPoint = startPt;
                        fig.Segments.Add(mPathGeom.Figures[figIdx].Segments[segIdx]);
                        geom.Figures.Add(fig);

                        if (geom.StrokeContains(mHitTestPen, iPt))
                        {
                            // found stroke, retrun the figure and segment indices
                            ioPathFigureIndex = figIdx;
                            ioSegmentIndex = segIdx;
                            break;
                        }
                        else
                        {
                            // increment start point; formula depends upon segment type
                            if (mPathGeom.Figures[figIdx].Segments[segIdx].GetType() == typeof(LineSegment))
                            {
                                // Advances the running start to this segment's end; segment types
                                // other than line and Bezier leave it unchanged.
                                startPt = ((LineSegment)mPathGeom.Figures[figIdx].Segments[segIdx]).Point;
                            }
                            else if (mPathGeom.Figures[figIdx].Segments[segIdx].GetType() == typeof(BezierSegment))
                            {
                                startPt = ((BezierSegment)mPathGeom.Figures[figIdx].Segments[segIdx]).Point3;
                            }
                        }
                    }
                }
            }
        }

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);

            // Only single clicks change the selection; the second click of a double click is
            // ignored here.
            if (e.ClickCount == 1)
            {
                int figIdx = -1;
                int segIdx = -1;
                HitTestSegment(Mouse.GetPosition(this), ref figIdx, ref segIdx);
                // Stored before selecting so the insert commands use the clicked spot; a miss
                // passes -1 indices, which just clears the segment selection.
                mSelectedPoint = Mouse.GetPosition(this);
                SelectSegmentAdorner(figIdx, segIdx);
            }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);

            Point pt = e.GetPosition(this);
            // Math.Round uses banker's rounding by default, so (12.6, 2.5) is reported as (13, 2).
            pt.X = Math.Round(pt.X, 0);
            pt.Y = Math.Round(pt.Y, 0);
            // Passes false, so moving the mouse never drops the current segment selection.
            FirePositionChanged(pt, false);
        }

        /// <summary>
        /// When the geometry has changed, the segment selection is cleared first, because its
        /// stored indices may no longer match the figures. The event args always receive true,
        /// whatever iChangedPathGeometry was.
        /// </summary>
        public void FirePositionChanged(Point iPoint, bool iChangedPathGeometry)
        {
            // if we changed the geometry...
            if (iChangedPathGeometry)
            {
                // ...then remove any selected adorners...
                if (mSelectedSegmentAdorner != null)
                    ClearSegmentAdorner();
            }

            // for notifications
            if (PointChanged != null)
            {
                PointChanged(
                    this,
                    new PointChangedEventArgs(iPoint, true)
                );
            }
        }

        /// <summary>
        /// Creates the display path only once. Placing it at (0,0) makes geometry coordinates equal
        /// canvas coordinates, which is why hit tests can use Mouse.GetPosition(this) directly.
        /// </summary>
        protected void InitializePath()
        {
            if (mPath == null)
            {
                // main path for displaying shape
                mPath = new Path();
                mPath.Stroke = Brushes.Black;
                mPath.StrokeThickness = 1;
                mPath.Fill = Brushes.LightGray;
                Children.Add(mPath);

                // position path 
                SetLeft(mPath, 0);
                SetTop(mPath, 0);
            }
        }

        /// <summary>
        /// Replaces the displayed shape; a null geometry is ignored. Old adorners are removed
        /// before the swap because they point at the previous figures. The new shape then starts
        /// with every figure highlighted and segment 0 of figure 0 selected.
        /// </summary>
        protected void SetPathGeometry(PathGeometry iPathGeometry)
        {
            if (iPathGeometry != null)
            {
                // remove adorners we might have added
                RemoveAllPathFigureAdorners();

                // store path geometry; set fill rule
                mPathGeom = iPathGeometry;
                mPathGeom.FillRule = FillRule.Nonzero;
                mPath.Data = mPathGeom;

                // base case; show all selected; show first segment selected
                SelectAllPathFigures();
                SelectSegmentAdorner(0, 0);
            }
        }

        /// <summary>
        /// Returns null for a missing geometry or an out-of-range index instead of throwing, so
        /// callers test for null.
        /// </summary>
        protected PathFigure PathFigureFromIndex(int iPathFigureIdx)
        {
            if ((mPathGeom != null) && (iPathFigureIdx >= 0) && (iPathFigureIdx <  mPathGeom.Figures.Count))
            {
                return mPathGeom.Figures[iPathFigureIdx];
            }
            return null;
        }

        /// <summary>
        /// Creates the geometry on first use. The new figure then replaces any previous figure
        /// selection, because the modifier flag is false.
        /// </summary>
        protected void AddPathFigure(PathFigure iPathFigure)
        {
            if (mPathGeom == null)
            {
                mPathGeom = new PathGeometry();
                mPathGeom.FillRule = FillRule.Nonzero;
                mPath.Data = mPathGeom;
            }

            mPathGeom.Figures.Add(iPathFigure);
            SelectPathFigure(iPathFigure, false);
        }

        /// <summary>
        /// Inserts a line ending at iPt in front of the segment at iSegmentIdx, which splits that
        /// segment at the point. Example: start A with segments [line to B, line to C], and a hit
        /// at P on segment 1. The list becomes [line to B, line to P, line to C], so B to C turns
        /// into B to P and P to C.
        /// </summary>
        private void InsertLineSegment(Point iPt, int iPathFigureIdx, int iSegmentIdx)
        {
            PathFigure fig = PathFigureFromIndex(iPathFigureIdx);
            if (fig == null)
                return;

            LineSegment s = new LineSegment();
            s.IsStroked = true;
            s.IsSmoothJoin = true;
            s.Point = iPt;
            fig.Segments.Insert(iSegmentIdx, s);

            PathFigureAdorner adorner = FindPathFigureAdorner(fig);
            if (adorner != null)
                adorner.Update();

            // Rebuilds the segment adorner because it holds indices; it then selects the new
            // segment at the insert index.
            ClearSegmentAdorner();
            SelectSegmentAdorner(iPathFigureIdx, iSegmentIdx);
        }

        /// <summary>
        /// Inserts a Bezier ending at iPt in front of iSegmentIdx. Its two control points sit 20
        /// units to either side of the previous end point. Example: a previous end of (50,50) and a
        /// hit at (80,60) give Point1 (30,30), Point2 (70,70) and Point3 (80,60).
        /// </summary>
        private void InsertBezierSegment(Point iPt, int iPathFigureIdx, int iSegmentIdx)
        {
            PathFigure fig = PathFigureFromIndex(iPathFigureIdx);
            if (fig == null)
                return;

            // To insert a bezier segment we need a mid point to reference. We'll use
            // the previous ending point. Get it from the segment preceding the insertion
            // point
            Point midPt = mPathGeom.Figures[iPathFigureIdx].StartPoint;
            // At index 0 there is no preceding segment, so the figure's StartPoint is kept;
            // preceding segments of other types also leave it.
            if (iSegmentIdx > 0)
            {
                LineSegment lineSegment = fig.Segments[iSegmentIdx - 1] as LineSegment;
                if (lineSegment != null)
                    midPt = lineSegment.Point;

                BezierSegment bezierSegment = fig.Segments[iSegmentIdx - 1] as BezierSegment;
                if (bezierSegment != null)
                    midPt = bezierSegment.Point3;
            }

            BezierSegment s = new BezierSegment();
            s.IsStroked = true;
            s.IsSmoothJoin = true;
            s.Point3 = iPt;

            Point pt = midPt;
            pt.Offset(-20, -20);
            s.Point1 = pt;

            pt = midPt;
            pt.Offset(20, 20);
            s.Point2 = pt;

            fig.Segments.Insert(iSegmentIdx, s);

            PathFigureAdorner adorner = FindPathFigureAdorner(fig);
            if (adorner != null)
                adorner.Update();

            ClearSegmentAdorner();
            SelectSegmentAdorner(iPathFigureIdx, iSegmentIdx);
        }

        /// <summary>
        /// Replaces a line with a Bezier that has the same end point, so neighbouring segments stay
        /// attached. Both control points are offset from that end point, not from the start.
        /// Example: a line ending at (40,10) gets Point1 (20,-10) and Point2 (60,30). Out-of-range
        /// indices and non-line segments are ignored.
        /// </summary>
        public void ChangeLineToBezier(int iPathFigureIdx, int iSegmentIdx)
        {
            PathFigure fig = PathFigureFromIndex(iPathFigureIdx);
            if (fig == null || iSegmentIdx < 0 || iSegmentIdx >= fig.Segments.Count)
                return;

            // only line segments can be converted into a bezier
            LineSegment lineSegment = fig.Segments[iSegmentIdx] as LineSegment;
            if (lineSegment != null)
            {
                // point of conversion is the end point of the line segment's end point
                BezierSegment bezierSegment = new BezierSegment();
                bezierSegment.IsStroked = true;
                bezierSegment.IsSmoothJoin = true;
                bezierSegment.Point3 = lineSegment.Point;

                // move start point control point a little backwards
                Point pt = lineSegment.Point;
                pt.Offset(-20, -20);
                bezierSegment.Point1 = pt;

                // move end point control point a little forwards
                pt = lineSegment.Point;
                pt.Offset(20, 20);
                bezierSegment.Point2 = pt;

                // replace old line segment with new bezier segment
                fig.Segments[iSegmentIdx] = bezierSegment;

                PathFigureAdorner adorner = FindPathFigureAdorner(fig);
                if (adorner != null)
                    adorner.Update();

                ClearSegmentAdorner();
                SelectSegmentAdorner(iPathFigureIdx, iSegmentIdx);
            }
        }

        /// <summary>
        /// Replaces a Bezier with a straight line to its Point3, so the end point is kept and both
        /// control points are discarded. Non-Bezier segments and out-of-range indices leave the
        /// figure unchanged.
        /// </summary>
        public void ChangeBezierToLine(int iPathFigureIdx, int iSegmentIdx)
        {
            PathFigure fig = PathFigureFromIndex(iPathFigureIdx);
            if (fig == null)
                return;

            if (fig == null || iSegmentIdx < 0 || iSegmentIdx >= fig.Segments.Count)
                return;

            BezierSegment bezierSegment = fig.Segments[iSegmentIdx] as BezierSegment;
            if (bezierSegment != null)
            {
                // replace old bezier segment with new line segment
                LineSegment s = new LineSegment();
                s.IsStroked = true;
                s.IsSmoothJoin = true;
                s.Point = bezierSegment.Point3;
                fig.Segments[iSegmentIdx] = s;

                PathFigureAdorner adorner = FindPathFigureAdorner(fig);
                if (adorner != null)
                    adorner.Update();

                ClearSegmentAdorner();
                SelectSegmentAdorner(iPathFigureIdx, iSegmentIdx);
            }
        }

        public void DeleteStartPoint(PathFigure iPathFigure)
        {
            if (iPathFigure == null)
                return;

            ShowError.ShowErrorDialog(AppErrors.FeatureNotFinished,
                    "deleting the start point is not yet implemented", Application.Current.MainWindow);
        }

        /// <summary>
        /// Removes the segment by reference; if it is not in the figure, nothing happens. The next
        /// segment now starts where the removed one began. Example: a figure with 2 segments drops
        /// to 1, so the whole figure is removed along with every adorner.
        /// </summary>
        public void DeleteSegment(PathFigure iPathFigure, PathSegment iSegment)
        {
            if (iPathFigure == null || iSegment == null)
                return;

            if (iPathFigure.Segments.Remove(iSegment) == true)
            {
                if (iPathFigure.Segments.Count <= 1)
                {
                    // remove adorners we might have added
                    RemoveAllPathFigureAdorners();

                    // remove entire figure
                    mPathGeom.Figures.Remove(iPathFigure);
                }

                // update path adorners, if any
                PathFigureAdorner pathAdorner = FindPathFigureAdorner(iPathFigure);
                if (pathAdorner != null)
                    pathAdorner.Update();

                mPath.InvalidateArrange();

                // remove our selection after deletion
                ClearSegmentAdorner();
            }
        }

        /// <summary>
        /// Index overload; out-of-range indices are ignored, and the work is done by the reference
        /// overload.
        /// </summary>
        public void DeleteSegment(int iPathFigureIdx, int iSegmentIdx)
        {
            PathFigure fig = PathFigureFromIndex(iPathFigureIdx);
            if (fig != null && iSegmentIdx >= 0 && iSegmentIdx < fig.Segments.Count)
            {
                PathSegment seg = fig.Segments[iSegmentIdx];
                if (seg != null)
                {
                    DeleteSegment(fig, seg);
                }
            }
        }

        private void ClearSegmentAdorner()
        {
            if (mSelectedSegmentAdorner != null)
                SelectSegmentAdorner(-1, -1);
        }

        /// <summary>
        /// Always removes the previous segment highlight, then adds a new one only when both
        /// indices differ from -1. Passing (-1, -1) therefore just clears the selection. When the
        /// canvas has no adorner layer, nothing changes, including the stored adorner.
        /// </summary>
        private void SelectSegmentAdorner(int iFigureIndex, int iSegmentIndex)
        {
            if (mPath == null)
                return;

            AdornerLayer layer = AdornerLayer.GetAdornerLayer(this);
            if (layer != null)
            {
                if (mSelectedSegmentAdorner != null)
                {
                    layer.Remove(mSelectedSegmentAdorner);
                    mSelectedSegmentAdorner = null;
                }

                if (iFigureIndex != -1 && iSegmentIndex != -1)
                {
                    mSelectedSegmentAdorner = new SegmentAdorner(mPath, iFigureIndex, iSegmentIndex);
                    if (mSelectedSegmentAdorner != null)
                    {
                        layer.Add(mSelectedSegmentAdorner);
                    }
                }
            }
        }

        /// <summary>
        /// Matches by reference and returns the same figure or null, so it acts as a membership
        /// test on the selection list.
        /// </summary>
        private PathFigure FindSelectedPathFigure(PathFigure iPathFigure)
        {
            if (mSelectedPathFigureList != null)
            {
                for (int idx = 0; idx < mSelectedPathFigureList.Count; idx++)
                {
                    if (mSelectedPathFigureList[idx] == iPathFigure)
                        return mSelectedPathFigureList[idx];
                }
            }

            return null;
        }

        /// <summary>
        /// Removes the highlights but keeps the list, which lets DeleteSelectedPathFigures still
        /// read which figures to delete; ClearPathFigureSelection empties the list as well.
        /// </summary>
        private void ClearPathFigureAdorners()
        {
            // if we had selected figures, clear them
            if (mSelectedPathFigureList.Count > 0)
            {
                for (int idx = 0; idx < mSelectedPathFigureList.Count; idx++)
                {
                    RemovePathFigureAdorner(mSelectedPathFigureList[idx]);
                }
            }
        }

        public void ClearPathFigureSelection()
        {
            ClearPathFigureAdorners();
            mSelectedPathFigureList.Clear();
        }

        /// <summary>
        /// Adds only the highlight; callers such as SelectPathFigure keep mSelectedPathFigureList
        /// in step.
        /// </summary>
        private void AddPathFigureAdorner(PathFigure iPathFigure)
        {
            if (mPath == null)
                return;

            AdornerLayer layer = AdornerLayer.GetAdornerLayer(this);
            if (layer != null)
            {
                // show highlight
                PathFigureAdorner figureAdorner = new PathFigureAdorner(mPath, this, iPathFigure);
                layer.Add(figureAdorner);
            }
        }

        /// <summary>
        /// Scans the adorners on mPath and returns the first PathFigureAdorner whose figure is this
        /// exact object, or null when there is none or no adorner layer exists.
        /// </summary>
        private PathFigureAdorner FindPathFigureAdorner(PathFigure iPathFigure)
        {
            PathFigureAdorner figureAdorner = null;

            AdornerLayer layer = AdornerLayer.GetAdornerLayer(this);
            if (layer == null)
                return figureAdorner;

            Adorner[] adorners = layer.GetAdorners(mPath);
            if (adorners != null)
            {
                for (int idx = 0; idx < adorners.Length; idx++)
                {
                    PathFigureAdorner candidate = adorners[idx] as PathFigureAdorner;
                    if (candidate != null && candidate.PathFigure == iPathFigure)
                    {
                        figureAdorner = candidate;
                        break;
                    }
                }
            }

            return figureAdorner;
        }

        /// <summary>
        /// Removes only the first matching highlight for the figure.
        /// </summary>
        private void RemovePathFigureAdorner(PathFigure iPathFigure)
        {
            AdornerLayer layer = AdornerLayer.GetAdornerLayer(this);
            if (layer != null)
            {
                Adorner[] adorners = layer.GetAdorners(mPath);
                if (adorners != null)
                {
                    for (int idx = 0; idx < adorners.Length; idx++)
                    {
                        PathFigureAdorner figureAdorner = adorners[idx] as PathFigureAdorner;
                        if (figureAdorner != null && figureAdorner.PathFigure == iPathFigure)
                        {
                            layer.Remove(adorners[idx]);
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Click-style selection. An unselected figure replaces the selection, or joins it when the
        /// modifier is set. A selected figure stays as it is without the modifier, and is
        /// deselected with it.
        /// </summary>
        private void SelectPathFigure(PathFigure iPathFigure, bool inHasModifier)
        {
            if (mPath == null)
                return;

            PathFigure fig = FindSelectedPathFigure(iPathFigure);

            // add if not there
            if (fig == null)
            {
                if (!inHasModifier)
                    ClearPathFigureSelection();

                AddPathFigureAdorner(iPathFigure);
                mSelectedPathFigureList.Add(iPathFigure);
            }
            else
            {
                if (!inHasModifier)
                    return;

                RemovePathFigureAdorner(iPathFigure);
                mSelectedPathFigureList.Remove(iPathFigure);
            }
        }

        /// <summary>
        /// Highlights are removed first, while the list still names the figures; the figures are
        /// then removed from the geometry inside BeginInit/EndInit on the path, and the list is
        /// emptied last.
        /// </summary>
        protected void DeleteSelectedPathFigures()
        {
            if (mSelectedPathFigureList.Count > 0)
            {
                ClearPathFigureAdorners();

                mPath.BeginInit();
                for (int idx = 0; idx < mSelectedPathFigureList.Count; idx++)
                {
                    mPathGeom.Figures.Remove(mSelectedPathFigureList[idx]);
                }
                mPath.EndInit();

                mSelectedPathFigureList.Clear();
            }
        }

        /// <summary>
        /// Adds a highlight, and a list entry, only for figures that lack one, so calling this
        /// twice does not duplicate adorners. Without an adorner layer, no figure is selected.
        /// </summary>
        protected void SelectAllPathFigures()
        {
            if (mPathGeom == null)
                return;

            AdornerLayer layer = AdornerLayer.GetAdornerLayer(this);
            if (layer != null)
            {
                for (int figIdx = 0; figIdx < mPathGeom.Figures.Count; figIdx++)
                {
                    PathFigureAdorner figureAdorner = FindPathFigureAdorner(mPathGeom.Figures[figIdx]);
                    if (figureAdorner == null)
                    {
                        // show path figure as selected
                        figureAdorner = new PathFigureAdorner(mPath, this, mPathGeom.Figures[figIdx]);
                        layer.Add(figureAdorner);

                        // remember we've selected it
                        mSelectedPathFigureList.Add(mPathGeom.Figures[figIdx]);
                    }
                }
            }
        }

        /// <summary>
        /// Removes every adorner attached to mPath, whatever its type, which includes the segment
        /// highlight, and empties the figure selection list.
        /// </summary>
        private void RemoveAllPathFigureAdorners()
        {
            AdornerLayer layer = AdornerLayer.GetAdornerLayer(this);
            if (layer == null)
                return;

            // remove segment adorners
            Adorner[] adorners = layer.GetAdorners(mPath);
            if (adorners == null)
                return;

            for (int idx = 0; idx < adorners.Length; idx++)
            {
                if (adorners[idx] != null)
                    layer.Remove(adorners[idx]);
            }
            mSelectedPathFigureList.Clear();
        }

        /// <summary>
        /// Disables the insert and convert items, then hit-tests the pointer only while it lies
        /// inside the canvas bounds. The hit point and indices are stored for the item click
        /// handlers. The Delete item's header names the segment type that was hit.
        /// </summary>
        private void ContextMenu_Opened(object sender, RoutedEventArgs e)
        {
            bool enable = false;
            InsertLineItem.IsEnabled = enable;
            InsertBezierItem.IsEnabled = enable;
            LineToCurveItem.IsEnabled = enable;
            CurveToLineItem.IsEnabled = enable;

            mContextMenuHitPoint = Mouse.GetPosition(this);
            mContextMenuPathFigureIdx = -1;
            mContextMenuSegmentIdx = -1;

            if (mContextMenuHitPoint.X >= 0 && mContextMenuHitPoint.X <= Width &&
                mContextMenuHitPoint.Y >= 0 && mContextMenuHitPoint.Y <= Height)
            {
                HitTestSegment(mContextMenuHitPoint, ref mContextMenuPathFigureIdx, ref mContextMenuSegmentIdx);

                // if we hit a point
                if (mContextMenuPathFigureIdx != -1 && mContextMenuSegmentIdx != -1)
                {
                    // segments can always be deleted
                    DeleteSegmentItem.IsEnabled = true;
                  
                    // we can always insert new segments at thie current mouse location
                    InsertLineItem.IsEnabled = true;
                    InsertBezierItem.IsEnabled = true;

                    // line segments can be converted to bezier segments
                    if (mPathGeom.Figures[mContextMenuPathFigureIdx].Segments[mContextMenuSegmentIdx].GetType() == typeof(LineSegment))
                    {
                        DeleteSegmentItem.Header = "Delete Line";
                        LineToCurveItem.IsEnabled = true;
                    }

                    // bezier segments can be converted to line segments
                    if (mPathGeom.Figures[mContextMenuPathFigureIdx].Segments[mContextMenuSegmentIdx].GetType() == typeof(BezierSegment))
                    {
                        DeleteSegmentItem.Header = "Delete Curve";
                        CurveToLineItem.IsEnabled = true;
                    }
                }
            }
        }

        /// <summary>
        /// Each menu handler acts on the indices recorded when the menu opened, and only when a
        /// segment was hit.
        /// </summary>
        private void InsertLine_Click(object sender, RoutedEventArgs e)
        {
            if (mContextMenuPathFigureIdx != -1 && mContextMenuSegmentIdx != -1)
            {
                InsertLineSegment(mContextMenuHitPoint, mContextMenuPathFigureIdx, mContextMenuSegmentIdx);
            }
        }

        private void InsertBezier_Click(object sender, RoutedEventArgs e)
        {
            if (mContextMenuPathFigureIdx != -1 && mContextMenuSegmentIdx != -1)
            {
                InsertBezierSegment(mContextMenuHitPoint, mContextMenuPathFigureIdx, mContextMenuSegmentIdx);
            }
        }

        private void ChangeLineToCurve_Click(object sender, RoutedEventArgs e)
        {
            if (mContextMenuPathFigureIdx != -1 && mContextMenuSegmentIdx != -1)
            {
                ChangeLineToBezier(mContextMenuPathFigureIdx, mContextMenuSegmentIdx);
            }
        }

        private void ChangeCurveToLine_Click(object sender, RoutedEventArgs e)
        {
            if (mContextMenuPathFigureIdx != -1 && mContextMenuSegmentIdx != -1)
            {
                ChangeBezierToLine(mContextMenuPathFigureIdx, mContextMenuSegmentIdx);
            }
        }

        private void DeleteSegment_Click(object sender, RoutedEventArgs e)
        {
            if (mContextMenuPathFigureIdx != -1 && mContextMenuSegmentIdx != -1)
            {
                DeleteSegment(mContextMenuPathFigureIdx, mContextMenuSegmentIdx);
            }
        }

        /// <summary>
        /// Deletes the selected segment through its stored indices; with no selection, nothing
        /// happens.
        /// </summary>
        public void DeleteSelectedSegment()
        {
            if (mSelectedSegmentAdorner != null)
                DeleteSegment(mSelectedSegmentAdorner.PathFigureIndex, mSelectedSegmentAdorner.PathSegmentIndex);
        }

        /// <summary>
        /// Inserts at the last clicked point, in front of the selected segment, so it splits that
        /// segment at the click.
        /// </summary>
        public void InsertLineSegment()
        {
            if (mSelectedSegmentAdorner != null)
                InsertLineSegment(mSelectedPoint, mSelectedSegmentAdorner.PathFigureIndex, mSelectedSegmentAdorner.PathSegmentIndex);
        }

        public void InsertCurveSegment()
        {
            if (mSelectedSegmentAdorner != null)
                InsertBezierSegment(mSelectedPoint, mSelectedSegmentAdorner.PathFigureIndex, mSelectedSegmentAdorner.PathSegmentIndex);
        }

        /// <summary>
        /// Runs only when the selection is a line, so ChangeLineToBezier always receives a line
        /// index here.
        /// </summary>
        public void ChangeLineToCurve()
        {
            if (HasLineSelection)
            {
                ChangeLineToBezier(mSelectedSegmentAdorner.PathFigureIndex, mSelectedSegmentAdorner.PathSegmentIndex);
            }
        }

        public void ChangeCurveToLine()
        {
            if (HasCurveSelection)
            {
                ChangeBezierToLine(mSelectedSegmentAdorner.PathFigureIndex, mSelectedSegmentAdorner.PathSegmentIndex);
            }
        }

        /// <summary>
        /// Scales the canvas so that its longer side keeps the original size. Example with a 100 by
        /// 100 original: 2.0 gives 100 by 50, 0.5 gives 50 by 100, and 1.5 gives 100 by 67, since
        /// 100 / 1.5 = 66.67 rounds to 67. The stored ratio is updated before the size, and a
        /// repeat value returns early.
        /// </summary>
        private void SetupAspectRatio(double iAspectRatio)
        {
            // the shape is defined relative to some aspect ratio. This
            // control takes this aspect ratio into account....but we need to
            // know it in order to display it correctly
            if (iAspectRatio == mAspectRatio)
                return;

            mAspectRatio = iAspectRatio;

            // if aspect ratio is 1:1, ratio is 1.0
            if (iAspectRatio == 1.0f)
            {
                Width = mOrigMaxWidth;
                Height = mOrigMaxHeight;
            }
            // if ratio is > 1.0, height is reduced
            else if (iAspectRatio > 1.0f)
            {
                Width = mOrigMaxWidth;
                Height = Math.Round(mOrigMaxHeight / mAspectRatio, 0);
            }
            // if ratio is < 1.0, width is reduced
            else
            {
                Width = Math.Round(mAspectRatio * mOrigMaxWidth, 0);
                Height = mOrigMaxHeight;
            }
        }

        /// <summary>
        /// Accepts ratios from 0.5 to 2.0 that differ from the current one. The order matters: Save
        /// reads the shape using the current Width and Height, the canvas is then resized, and
        /// SetPathData rebuilds it at the new size. With no shape, Save returns an empty string, so
        /// neither the size nor the stored ratio changes.
        /// </summary>
        public void SetAspectRatio(double iAspectRatio)
        {
            // aspect ration must differ by a certain amount
            if (iAspectRatio == mAspectRatio || iAspectRatio < 0.5f || iAspectRatio > 2.0f)
                return;

            // get the current shape with its own original aspect ratio
            string shapeData = Save();
            if (String.IsNullOrEmpty(shapeData) == false)
            {
                // apply the new aspect ratio, then reload the shape
                SetupAspectRatio(iAspectRatio);
                SetPathData(shapeData);
            }
        }

        /// <summary>
        /// Converts against the current canvas size; a result that is not a PathGeometry is ignored
        /// and leaves the current shape in place.
        /// </summary>
        private void SetPathData(string iShapeData)
        {
            // convert to in-use shape data
            NormalizedStringToPathGeometryConverter converter = new NormalizedStringToPathGeometryConverter();
            PathGeometry geom = converter.Convert(iShapeData, Width, Height) as PathGeometry;
            if (geom != null)
                SetPathGeometry(geom);
        }

        /// <summary>
        /// Both checks throw into the local catch, so a bad argument shows an error dialog and
        /// leaves the shape and size unchanged; no exception reaches the caller. The size is set
        /// before the conversion because SetPathData scales to Width and Height.
        /// </summary>
        public void Open(string iShapeData, double iAspectRatio)
        {
            try
            {
                if (string.IsNullOrEmpty(iShapeData) == true)
                {
                    throw new ArgumentNullException("null parameter for shape data");
                }

                if (iAspectRatio < 0.5 || iAspectRatio > 2.0)
                {
                    throw new InvalidOperationException("unsupported aspect ratio");
                }

                // apply the aspect ratio, then load the shape
                SetupAspectRatio(iAspectRatio);
                SetPathData(iShapeData);
            }
            catch (Exception ex)
            {
                ShowError.ShowErrorDialog(AppErrors.XmlError, ex, null);
            }
        }

        /// <summary>
        /// Returns an empty string when there is no geometry or when conversion fails, and a
        /// failure also shows an error dialog. A clone of the geometry is passed to ConvertBack,
        /// along with the current Width and Height.
        /// </summary>
        public string Save()
        {
            string shapeData = string.Empty;
            try
            {
                if (mPathGeom != null)
                {
                    // normalized path geometry string is
                    // saved relative to 100% aspect ratio
                    // show we need to pass it into the 
                    // converter so it can be adjusted
                    NormalizedStringToPathGeometryConverter converter = new NormalizedStringToPathGeometryConverter();
                    shapeData = (string)converter.ConvertBack(mPathGeom.Clone(), Width, Height);
                }
            }
            catch (Exception ex)
            {
                ShowError.ShowErrorDialog(AppErrors.XmlError, ex, null);
            }
            return shapeData;
        }
    }
}
