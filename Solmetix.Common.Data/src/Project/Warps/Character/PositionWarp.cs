#region using

using Solmetix.Common.Utilities.UI;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Media;

#endregion using

namespace Solmetix.Common.Data.Project.Warps.Character
{
    /// <summary>
    /// PositionWarp
    /// </summary>
    public class PositionWarp : CharacterWarp, ICharacterWarp
    {
        #region Public Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="PositionWarp"/> class.
        /// </summary>
        public PositionWarp()
        {
            // Each list is indexed per character and wraps around, so an empty list leaves every
            // character unchanged.
            VerticalSkews = new ObservableCollection<double>();
            HorizontalSkews = new ObservableCollection<double>();
            VerticalOffsets = new ObservableCollection<double>();
        }

        #endregion Public Constructors

        #region Public Properties

        /// <summary>
        /// Gets or sets the vertical skews.
        /// </summary>
        /// <value>
        /// The vertical skews.
        /// </value>
        public ObservableCollection<double> VerticalSkews { get; set; }

        /// <summary>
        /// Gets or sets the horizontal skews.
        /// </summary>
        /// <value>
        /// The horizontal skews.
        /// </value>
        public ObservableCollection<double> HorizontalSkews { get; set; }

        /// <summary>
        /// Gets or sets the vertical offsets.
        /// </summary>
        /// <value>
        /// The vertical offsets.
        /// </value>
        public ObservableCollection<double> VerticalOffsets { get; set; }

        #endregion Public Properties

        #region Public Methods

        /// <summary>
        /// Applies the specified character path geometry.
        /// </summary>
        /// <param name="characterPathGeometry">The character path geometry.</param>
        /// <param name="characterIndex">The character index.</param>
        /// <returns></returns>
        public override PathGeometry Apply(PathGeometry characterPathGeometry, int characterIndex)
        {
            // Values cycle by character index; with three skews, character 4 uses
            // HorizontalSkews[1].
            double skewX = GetListValue(HorizontalSkews, characterIndex);
            double skewY = GetListValue(VerticalSkews, characterIndex);
            double offSetY = GetListValue(VerticalOffsets, characterIndex);

            // The caller's geometry is cloned so the transforms below never alter it in place.
            var newGeometry = characterPathGeometry.Clone();
            // The center is taken once, before any transform, so the skew pivots on the untouched
            // glyph and the offset is not fed back into it.
            Point geoCenter = CalculateGeometryCenter(newGeometry);

            foreach (var figure in newGeometry.Figures)
            {
                // Skewing about the glyph's own center keeps its middle in place instead of
                // sliding it relative to the origin.
                Transform(figure, new SkewTransform(skewX, skewY, geoCenter.X, geoCenter.Y));

                // The vertical offset is applied after the skew, so it moves the already skewed
                // glyph and does not shift the skew pivot.
                Transform(figure, new TranslateTransform(0, offSetY));
            }

            return newGeometry;
        }

        #endregion Public Methods

        #region Private Methods

        /// <summary>
        /// Calculates the geometry center.
        /// </summary>
        /// <param name="newGeometry">The new geometry.</param>
        /// <returns></returns>
        private Point CalculateGeometryCenter(PathGeometry newGeometry)
        {
            var newPathCenter = new Point((newGeometry.Bounds.Left + newGeometry.Bounds.Right) / 2, (newGeometry.Bounds.Top + newGeometry.Bounds.Bottom) / 2);
            return newPathCenter;
        }

        private void Transform(PathFigure figure, Transform transform)
        {
            // The start point must be moved along with the segments or the first edge of the
            // figure would stretch back to its old position.
            figure.StartPoint = transform.Transform(figure.StartPoint);

            foreach (PathSegment segment in figure.Segments)
            {
                (segment as LineSegment).Transform(transform);

                (segment as PolyLineSegment).Transform(transform);
            }
        }

        /// <summary>
        /// Gets the list value.
        /// </summary>
        /// <param name="list">The list.</param>
        /// <param name="characterIndex">Index of the character.</param>
        /// <returns></returns>
        private double GetListValue(IList<double> list, int characterIndex)
        {
            // A null or empty list yields zero, which means no skew or offset for that axis.
            if (list != null && list.Count > 0)
            {
                // Modulo keeps any non-negative index within range however long the text is.
                return list[characterIndex % list.Count];
            }

            return 0;
        }

        #endregion Private Methods
    }
}
