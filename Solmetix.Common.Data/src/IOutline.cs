#region
using System.Windows;
#endregion

namespace Solmetix.Common.Data
{
    /// <summary>
    ///     Defines an object as having an outline, which is a color
    ///     an a stroke width / thickness.
    /// </summary>
    public interface IOutline
    {
        /// <summary>
        ///     The color of, or viewable texture of the outline.
        ///     This is what is filled in when the outline is
        ///     drawn.
        /// </summary>
        /// <remarks>
        ///     Its name is "brush" because what it actually is
        ///     needs to be applied to a surface
        /// </remarks>
        /// <value>The brush.</value>
        BrushData Brush { get; set; }

        /// <summary>
        ///     The thickness, or the width, of the outline, not of the object.
        /// </summary>
        /// <value>The thickness.</value>
        double Thickness { get; set; }
    }
}
