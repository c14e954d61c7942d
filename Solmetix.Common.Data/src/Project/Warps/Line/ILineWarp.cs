namespace Solmetix.Common.Data.Project.Warps.Line
{
    using System;
    using System.Collections.Generic;
    using Solmetix.Common.Utilities.Headline;

    /// <summary>
    /// Define how a list of lines will be warped, perhaps into a circle, or
    /// otherwise made to tilt or twirl.
    /// </summary>
    public interface ILineWarp
    {
        /// <summary>
        /// Identifies this warp instance; the interface sets no rule on who assigns it.
        /// </summary>
        Guid Id { get; set; }

        /// <summary>
        /// Receives the whole list of lines at once, so a warp can place lines relative to each
        /// other.
        /// </summary>
        void Apply( IList<HeadlineTextLineInfo> textLineGeometryInfo );
    }
}
