using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Solmetix.PrintShop.ViewModels;

namespace PrintShop.Views
{
    /// <summary>
    /// The contact import screen on ContactsViewModel, showing the panel of its ImportMethod. A
    /// successful import closes it (CloseWindowMessage).
    /// </summary>
    public partial class ContactsView : Window
    {
        public ContactsView()
        {
            InitializeComponent();
        }

        private ContactsViewModel ViewModel
        {
            get { return (ContactsViewModel)DataContext; }
        }

        private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            ((UIElement)FindName(ViewModel.ImportMethod.ToString())).Visibility = Visibility.Visible;
            // A password box has no bindable password: it starts with the last import's.
            GooglePassword.Password = ViewModel.GooglePassword ?? string.Empty;
        }

        private void OnGooglePasswordChanged(object sender, RoutedEventArgs e)
        {
            ViewModel.GooglePassword = GooglePassword.Password;
        }

        /// <summary>
        /// Reading the column definitions builds new DrawLines, one a character of the rows.
        /// </summary>
        private void OnColumnDefinitionsUpdated(object sender, DataTransferEventArgs e)
        {
            DrawLinesRow.ItemsSource = ViewModel.DrawLines;
        }

        private void OnDrawLineClick(object sender, RoutedEventArgs e)
        {
            var line = (CheckBox)sender;
            ViewModel.DrawLines[DrawLinesRow.ItemContainerGenerator.IndexFromContainer(DrawLinesRow.ContainerFromElement(line))] = line.IsChecked == true;
            ViewModel.DefineColumns();
        }
    }
}
