using System.Windows;

namespace PrintShop.Views
{
    /// <summary>
    /// The double-sided printing wizard on DoubleSidedPrintingViewModel. Its test pages are the
    /// documents in XPSDocuments beside the exe, and the pictures of the second answer are
    /// Images/printing/*.png, found from this view's folder. Finish keeps the answers and closes.
    /// </summary>
    public partial class DoubleSidedPrintingView : Window
    {
        public DoubleSidedPrintingView()
        {
            InitializeComponent();
        }

        private void OnFinish(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }
}
