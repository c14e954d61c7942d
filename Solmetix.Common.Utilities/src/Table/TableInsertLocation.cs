namespace Solmetix.Common.Utilities.Table
{
    /// <summary>
    /// Where a new row or column goes, relative to the selected one.
    /// </summary>
    public enum TableInsertLocation
    {
        Before,
        After,
    }
}
