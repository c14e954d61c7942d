#region
using System;
using System.Windows.Media;
#endregion

namespace Solmetix.Common.Data.Project.Warps.Character
{
    /// <summary>
    ///     A <c>Character Warp</c> is some distortions of the position
    ///     of the letters.
    /// </summary>
    public interface ICharacterWarp
    {
        /// <summary>
        /// Identifies this warp instance; the interface sets no rule on uniqueness or who assigns
        /// it.
        /// </summary>
        Guid Id { get; set; }

        /// <summary>
        ///     Applies the specified original.
        /// </summary>
        /// <param name="original">The original.</param>
        /// <param name="characterIndex">Index of the character.</param>
        /// <returns>PathGeometry.</returns>
        PathGeometry Apply( PathGeometry original, int characterIndex );
    }
}
