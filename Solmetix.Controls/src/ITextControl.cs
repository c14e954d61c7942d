namespace Solmetix.Controls
{
    /// <summary>
    /// Marks the ribbon controls that edit text formatting.
    /// </summary>
    public interface ITextControl
    {
    }
}
