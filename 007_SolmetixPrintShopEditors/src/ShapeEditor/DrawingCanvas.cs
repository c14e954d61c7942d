using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media;
using Solmetix.PrintShop.Extensions;
using Solmetix.Controls;
using Solmetix.PrintShop.Models;
using Solmetix.PrintShop.Models.Interfaces;
using Solmetix.PrintShop.EventArgs;
using Solmetix.PrintShop.SKUs.Interfaces;
using Solmetix.PrintShop.Editors;
using System.Windows.Controls.Primitives;
using Solmetix.PrintShop.Resources;
using Color = System.Windows.Media.Color;

namespace Solmetix.PrintShop.Editors.ShapeEditor
{
    /// <summary>
    /// Base for drag handles on a path figure; keeps the canvas and the figure the handle edits.
    /// </summary>
    public abstract class ThumbBase : Thumb
    {
        protected DrawingCanvas _drawCanvas;
        protected PathFigure _pathFigure;

        /// <summary>
        /// Position of the point this handle stands for, read from the figure.
        /// </summary>
        public abstract Point GetThumbPoint();

        public ThumbBase(DrawingCanvas drawCanvas, PathFigure pathFigure)
        {
            _drawCanvas = drawCanvas;
            _pathFigure = pathFigure;
        }
    }

    public class ThumbStartPoint : ThumbBase
    {
        protected PathSegment _lastSegment;

        public ThumbStartPoint(DrawingCanvas drawCanvas, PathFigure pathFigure)
            : base(drawCanvas, pathFigure)
        {
            SetupContextMenu();
        }

        public override Point GetThumbPoint()
        {
            return _pathFigure.StartPoint;
        }

        /// <summary>
        /// Setting this also moves the end of the last segment so the outline stays closed at the
        /// start point.
        /// </summary>
        public Point StartPoint
        {
            get { return _pathFigure.StartPoint; }
            set
            {
                _pathFigure.StartPoint = value;
                // With no last segment, only the figure's start point moves.
                if (_lastSegment != null)
                {
                    LineSegment lineSegment = _lastSegment as LineSegment;
                    if (lineSegment != null)
                        lineSegment.Point = value;
                    // A Bezier segment ends at Point3; other segment types keep their old end
                    // point.
                    BezierSegment beizerSegment = _lastSegment as BezierSegment;
                    if (beizerSegment != null)
                        beizerSegment.Point3 = value;
                }
            }
        }

        public PathSegment LastSegment
        {
            get { return _lastSegment; }
            set { _lastSegment = value; }
        }

        private void SetupContextMenu()
        {
            //Start point cannot be delete! This is a menu to show that.

            ContextMenu menu = new ContextMenu();
            // The item is disabled, so it only shows the message.
            MenuItem item = new MenuItem
            {
                Header = "Start Point can not be deleted",
                IsEnabled = false
            };
            item.Click += new RoutedEventHandler(Delete_Click);
            menu.Items.Add(item);
            this.ContextMenu = menu;
        }

        private void Delete_Click(object sender, RoutedEventArgs e)
        {
            if (_drawCanvas != null)
				_drawCanvas.DeleteStartPoint(_pathFigure);
        }

        public static ThumbStartPoint SBuildThumb(DrawingCanvas drawCanvas, PathFigure pathFigure)
        {
            ThumbStartPoint thumb = new ThumbStartPoint(drawCanvas, pathFigure);
            thumb.Cursor = System.Windows.Input.Cursors.Cross;
            // Handles are square, sized from the shared thumb size.
            thumb.Height = thumb.Width = Solmetix.PrintShop.SKUs.Constants.ThumbSize;
            thumb.Background = System.Windows.Media.Brushes.Magenta;
            thumb.ToolTip = "Start Point - click and drag to move point";
            return thumb;
        }
    }
}
