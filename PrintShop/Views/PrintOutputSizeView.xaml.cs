using System.Windows;

namespace PrintShop.Views
{
    /// <summary>
    /// The output size screen on PrintOutputSizeViewModel: the size, scales and pages across and
    /// down, each changing the others. OK closes it with the result true.
    /// </summary>
    public partial class PrintOutputSizeView : Window
    {
        public PrintOutputSizeView()
        {
            InitializeComponent();
        }

        private void OnOk(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }
}
