namespace Solmetix.PrintShop.ViewModels.Framework
{
    /// <summary>
    /// Print Range enumeration
    /// </summary>
    public enum PrintRange
    {
        /// <summary>
        /// Which sides of a folded piece are printed.
        /// </summary>
        Both,
        Outside,
        Inside
    }
}
