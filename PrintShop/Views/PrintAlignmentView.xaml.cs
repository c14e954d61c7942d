using System.Windows;

namespace PrintShop.Views
{
    /// <summary>
    /// The print alignment screen on PrintAlignmentViewModel: a printer's alignment, its paper,
    /// orientation and unit, and the measurements of its printed test page; Save keeps them all.
    /// </summary>
    public partial class PrintAlignmentView : Window
    {
        public PrintAlignmentView()
        {
            InitializeComponent();
        }
    }
}
