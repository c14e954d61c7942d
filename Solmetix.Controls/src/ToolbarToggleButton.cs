using System.Windows.Controls.Primitives;

namespace Solmetix.Controls
{
    /// <summary>
    /// The toolbar's two-state button, such as the fit-to-window toggle of ZoomAndFitControl.
    /// </summary>
    public class ToolbarToggleButton : ToggleButton
    {
    }
}
