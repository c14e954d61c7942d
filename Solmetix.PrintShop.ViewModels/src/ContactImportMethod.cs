/*
 * Lists the six sources from which contacts can be imported; callers pick one member to choose the
 * import route.
 */
namespace Solmetix.PrintShop.ViewModels
{
    #region ContactImportMethod Enumeration
    /// <summary>
    /// Contact import methods.
    /// </summary>
    public enum ContactImportMethod
    {
        Google,
        Yahoo,
        TPS23,
        TPS21,
        FlatFile,
        Outlook
    }
    #endregion
}
