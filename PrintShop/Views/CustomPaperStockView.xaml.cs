using System.Windows;

namespace PrintShop.Views
{
    /// <summary>
    /// The custom paper screen on CustomPaperStockViewModel: the paper's name, unit, size and,
    /// for a label sheet, its grid of labels. Save closes it with the result true.
    /// </summary>
    public partial class CustomPaperStockView : Window
    {
        public CustomPaperStockView()
        {
            InitializeComponent();
        }

        private void OnSave(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }
}
