namespace Solmetix.Controls
{
    /// <summary>
    /// The side of the sheet a facet layout is printed on, as FacetLayout.Side stores it (sides are
    /// 0-indexed).
    /// </summary>
    public static class FoldSide
    {
        public const int Front = 0;
        public const int Back = 1;
    }
}
