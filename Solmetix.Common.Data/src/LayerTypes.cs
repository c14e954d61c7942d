#region
#endregion

namespace Solmetix.Common.Data
{
    /// <summary>
    /// Layer kinds of a design; the numeric values are explicit, so keep each one fixed when adding
    /// or reordering members.
    /// </summary>
    public enum LayerTypes
    {
        #region Enumerations and Constants

        /// <summary>
        /// Default kind, the zero value an unset field takes.
        /// </summary>
        Normal = 0,

        Background = 1,

        Topmost = 2,

        /// <summary>
        ///     Designated to be a page shape rectangle layer.  When a page
        ///     is rendered outside of the editing context, this layer can be
        ///     used to set the bounds of each page rendered.  Or, some other
        ///     marks like the crop marks or die cut can be relative to the
        ///     page.  Or other mark, trim mark.
        /// </summary>
        PageMarkup = 3
        #endregion
    }
}
