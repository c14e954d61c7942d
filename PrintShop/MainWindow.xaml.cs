using System;
using System.ComponentModel;
using System.Windows;
using Solmetix.Common.Utilities;
using Solmetix.Controls;
using Solmetix.Controls.CommonDialogs;
using Solmetix.PrintShop.Interfaces;
using Solmetix.PrintShop.SKUs;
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
        /// The button's Tag names the source to import from.
        /// </summary>
        private void OpenContactImport(object sender, RoutedEventArgs e)
        {
            WindowService.ShowDialog(target => new ContactsViewModel(target, (ContactImportMethod)((FrameworkElement)sender).Tag));
        }

        /// <summary>
        /// Made anew each time: the container's instance is shared and would keep a cancelled
        /// dialog's selection.
        /// </summary>
        private void OpenMailMerge(object sender, RoutedEventArgs e)
        {
            WindowService.ShowDialog(target => new ConfigureMailMergeViewModel());
        }

        private void OpenUpcomingEvents(object sender, RoutedEventArgs e)
        {
            WindowService.ShowDialog(target => IoC.GetInstance<UpcomingEventsViewModel>());
        }

        private void OpenProductStore(object sender, RoutedEventArgs e)
        {
            WindowService.ShowDialog(target =>
            {
                var store = new ProductStoreViewModel(target);
                store.SetProductStoreHtml();
                return store;
            });
        }

        private void OpenLog(object sender, RoutedEventArgs e)
        {
            LoggerWindow.SCreate(false);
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

        /// <summary>
        /// A saved project file, once opened, opens in the open project's window.
        /// </summary>
        private void OpenProjectFile(object sender, RoutedEventArgs e)
        {
            var dialog = new OpenFileDlg();
            if (dialog.ShowDialog(Constants.Filters.PSProjectType, Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), false))
            {
                if (OpenProject.OpenFile(dialog.FileName))
                {
                    WindowService.ShowDialog(target => new OpenProjectViewModel(target));
                }
                else
                {
                    ShowError.ShowErrorDialog(AppErrors.Error_Common_FileOpenErrorFormat, string.Empty, this);
                }
            }
        }

        /// <summary>
        /// An online project opened from the art library opens in the open project's window.
        /// </summary>
        private void OpenArtLibrary(object sender, RoutedEventArgs e)
        {
            ArtLibraryViewModel library = null;
            WindowService.ShowDialog(target => library = new ArtLibraryViewModel(target, null));
            if (library.ProjectOpened)
            {
                WindowService.ShowDialog(target => new OpenProjectViewModel(target));
            }
        }
    }
}
