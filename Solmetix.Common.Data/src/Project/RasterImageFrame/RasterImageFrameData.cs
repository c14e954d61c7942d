/*
 * Carries a raster image frame: its components, an effect, its size, border thickness and a
 * viewport outline stored as path markup. ViewportPath parses that markup into a new Path on every
 * read, or falls back to a 1×1 rectangle. ViewportGeometry and GetCanvas both build on it.
 * GetCanvas scales the border thickness by the factor that fits the viewport bounds into the
 * requested size. It builds a canvas that reaches that thickness past each edge, less a fixed
 * overlap, and fills it with one UI element per component. Clone copies the scalar fields and
 * creates a new component list and a cloned effect.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Xml.Serialization;
using Solmetix.Common.Utilities;

namespace Solmetix.Common.Data.Project.RasterImageFrame
{
    /// <summary>
    /// This is internal data used by the image container but DOES NOT derive from IDesignItem
    /// RasterImageFrameData is used to shuttle frame data between the composite page and
    /// the image container.
    /// </summary>
    [System.Serializable()]
    public class RasterImageFrameData
    {
        #region Construction

        public RasterImageFrameData()
        {
        }

        #endregion Construction

        #region Member Variables

        public List<RasterImageFrameComponentData> Components { get; set; }
        public EffectData EffectData { get; set; }

        public double Height { get; set; }

        public double Width { get; set; }

        public System.Guid Id { get; set; }

        public bool MaintainAspectRatio { get; set; }

        public string Name { get; set; }

        public double Thickness { get; set; }

        public string ViewportPathData { get; set; }

        /// <summary>
        /// The number of units by which the canvas is pulled in from the scaled border on each
        /// side, so the frame slightly overlaps the content beneath it.
        /// </summary>
        private const double OVERLAP = 2d;

        #endregion Member Variables

        #region Properties

        #region Properties

        /// <summary>
        /// Gets the viewport path.
        /// </summary>
        /// <value>
        /// The viewport path.
        /// </value>
        public System.Windows.Shapes.Path ViewportPath
        {
            // Builds a new Path on every read. Empty or whitespace markup gives the rectangle from
            // (0,0) to (1,1); any other text is parsed with the WPF path markup syntax.
            get
            {
                if (!string.IsNullOrWhiteSpace(this.ViewportPathData))
                {
                    return new System.Windows.Shapes.Path()
                    {
                        Data = System.Windows.Media.Geometry.Parse(this.ViewportPathData)
                    };
                }
                else
                {
                    return new System.Windows.Shapes.Path()
                    {
                        Data = new System.Windows.Media.RectangleGeometry(new Rect(new Size(1.0d, 1.0d)))
                    };
                }
            }
        }

        /// <summary>
        /// Gets the viewport geometry.
        /// </summary>
        /// <value>
        /// The viewport geometry.
        /// </value>
        public Geometry ViewportGeometry
        {
            get
            {
                // Returns a clone of the geometry, so callers can transform it without affecting
                // any other reader.
                return this.ViewportPath.Data.Clone();
            }
        }

        #endregion Properties

        #endregion Properties

        /// <summary>
        /// returns a copy of this object and all subobjects.
        /// </summary>
        /// <returns></returns>
        public RasterImageFrameData Clone()
        {
            RasterImageFrameData clone = new RasterImageFrameData();

            if (this.Components != null)
            {
                // A new list holding the same component elements as the source, so adding to or
                // removing from the clone's list leaves the source list unchanged.
                clone.Components = new List<RasterImageFrameComponentData>(this.Components);
            }

            if (this.EffectData != null)
            {
                // The result of EffectData.Clone is cast with "as", so a clone of any other type
                // leaves EffectData null.
                clone.EffectData = this.EffectData.Clone() as EffectData;
            }

            clone.Height = this.Height;
            clone.Id = this.Id;
            clone.MaintainAspectRatio = this.MaintainAspectRatio;
            clone.Name = this.Name;
            clone.Thickness = this.Thickness;
            clone.ViewportPathData = this.ViewportPathData;
            clone.Width = this.Width;

            return clone;
        }

        /// <summary>
        /// Returns a canvas equivilent to the contents stored here.
        /// </summary>
        /// <returns></returns>
        public Canvas GetCanvas(Size size)
        {
            // Returns null rather than an empty canvas when there is nothing to draw.
            if (this.Components == null || this.Components.Count == 0)
            {
                return null;
            }

            // The smaller of the two ratios keeps the scaling uniform. For example, a 200×100 size
            // over 1×1 viewport bounds gives hScale 200 and vScale 100, so scale is 100. A
            // Thickness of 0.05 then becomes 5.
            double hScale = size.Width / this.ViewportPath.Data.Bounds.Width;
            double vScale = size.Height / this.ViewportPath.Data.Bounds.Height;

            double scale = hScale < vScale ? hScale : vScale;

            double thickness = this.Thickness * scale;

            Canvas canvas = new Canvas();
            // In the example, the canvas shifts by -5+2 = -3 on each axis. Its width becomes
            // 200+10-4 = 206 and its height 100+10-4 = 106, so it reaches 3 units past each edge
            // of the requested size.
            canvas.RenderTransform = new TranslateTransform(-thickness + OVERLAP, -thickness + OVERLAP);
            canvas.Height = size.Height + thickness * 2 - OVERLAP * 2;
            canvas.Width = size.Width + thickness * 2 - OVERLAP * 2;
            // Turning off hit testing lets mouse input pass through the frame to the elements
            // below it.
            canvas.IsHitTestVisible = false;

            // frameSize is the stored, unscaled size, and canvasize is the scaled canvas size.
            // Each component gets both, along with the scaled thickness, to build its element.
            Size frameSize = new Size(this.Width, this.Height);
            Size canvasize = new Size(canvas.Width, canvas.Height);

            foreach (var component in this.Components)
            {
                canvas.Children.Add(component.CreateUIElement(thickness, frameSize, canvasize));
            }

            return canvas;
        }
    }
}
