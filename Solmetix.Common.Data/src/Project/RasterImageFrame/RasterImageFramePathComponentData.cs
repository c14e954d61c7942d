using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;

using Solmetix.Common.Utilities;

namespace Solmetix.Common.Data.Project.RasterImageFrame
{
    public class RasterImageFramePathComponentData : RasterImageFrameComponentData
    {
        #region properties

        public string PathData { get; set; }

        #endregion

        #region public methods


        /// <summary>
        /// Scales and moves the path to fit the canvas, then returns it as a Path stroked with the
        /// component's brush and effect.
        /// </summary>
        public override UIElement CreateUIElement(double thickness, Size frameSize, Size canvasSize)
        {
            var pathGeometry = Geometry.Parse(PathData);

            // The frame thickness multiplied by this component's own Thickness factor.
            var actualThickness = thickness * Thickness;

            // Resize and recenter the path.  These calcs assume the frame size and the canvas size
            //  are both square.  To strictly calc the correct sizes we have to take into account height & width
            //  but since we only support square frames this is valid.  To support non square frames this
            //  method would have to be changed.
            var scaledTop = pathGeometry.Bounds.Left * (canvasSize.Width / frameSize.Width);
            var scaledLeft = pathGeometry.Bounds.Top * (canvasSize.Height / frameSize.Height);
            double scaledSquareLength = 0;
            double topOffset = 0;
            double leftOffset = 0;
            if (scaledTop < scaledLeft)
            {
                scaledSquareLength = scaledTop;
            }
            else
            {
                scaledSquareLength = scaledLeft;
            }

            var scaledHeight = canvasSize.Height - (scaledSquareLength * 2);
            var scaledWidth = canvasSize.Width - (scaledSquareLength * 2);

            var scaleHeight = scaledWidth / pathGeometry.Bounds.Width;
            var scaleWidth = scaledHeight / pathGeometry.Bounds.Height;

            if (scaledTop < scaledLeft)
            {
                topOffset = scaledTop - (pathGeometry.Bounds.Top * scaleWidth);
            }
            else
            {
                leftOffset = scaledLeft - (pathGeometry.Bounds.Left * scaleHeight);
            }

            var mainG = new TransformGroup();
            mainG.Children.Add(new ScaleTransform(scaleHeight, scaleWidth));
            mainG.Children.Add(new TranslateTransform(leftOffset, topOffset));

            // Intersecting the geometry with itself through the transform returns a transformed
            // copy of it.
            pathGeometry = Geometry.Combine(pathGeometry, pathGeometry, GeometryCombineMode.Intersect, mainG);

            var frameComponent = new Path();
            frameComponent.Data = pathGeometry;
            frameComponent.StrokeThickness = actualThickness;
            // With no stretch, the path is drawn at the size the transform gives it.
            frameComponent.Stretch = Stretch.None;

            if (BrushData != null)
            {
                frameComponent.Stroke = BrushData.CreateBrush( true );
            }

            if (EffectData != null)
            {
                frameComponent.Effect = EffectData.CreateEffect( true );
            }

            return frameComponent;
        }

        #endregion
    }
}
