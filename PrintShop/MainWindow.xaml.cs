using System.ComponentModel;
using System.Windows;
using Solmetix.PrintShop.Interfaces;
using Solmetix.PrintShop.ViewModels;

namespace PrintShop
{
    /// <summary>
    /// The main window on MainViewModel, with a button a screen (see WindowService).
    /// </summary>
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();
        }

        private void OnClosing(object sender, CancelEventArgs e)
        {
            var screen = DataContext as IScreen;
            e.Cancel = screen != null && !screen.CanClose();
        }

        private void OpenAddressBook(object sender, RoutedEventArgs e)
        {
            WindowService.ShowDialog(target => new ManageAddressBookViewModel(target));
        }

        /// <summary>
        /// A blank project, once made, opens in the open project's window.
        /// </summary>
        private void OpenBlankProject(object sender, RoutedEventArgs e)
        {
            if (WindowService.ShowDialog(target => new BlankProjectViewModel()) == true)
            {
                WindowService.ShowDialog(target => new OpenProjectViewModel(target));
            }
        }
    }
}
