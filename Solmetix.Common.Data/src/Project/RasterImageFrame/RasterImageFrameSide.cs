namespace Solmetix.Common.Data.Project.RasterImageFrame
{
    /// <summary>
    ///     An encapsulation of the 4 sides of an imaging frame.
    /// </summary>
    public enum RasterImageFrameSide
    {
        /// <summary>
        /// Numeric values are explicit; code indexing by side relies on this order.
        /// </summary>
        Top = 0, Left = 1, Bottom = 2, Right = 3
    }
}
