using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using Solmetix.PrintShop.ViewModels;

namespace PrintShop.Views
{
    /// <summary>
    /// The address book screen on ManageAddressBookViewModel. The grids hand their selections to the
    /// view model's selection commands; a group without a name keeps the window open.
    /// </summary>
    public partial class ManageAddressBookView : Window
    {
        public ManageAddressBookView()
        {
            InitializeComponent();
        }

        private ManageAddressBookViewModel ViewModel
        {
            get { return (ManageAddressBookViewModel)DataContext; }
        }

        private void OnGroupContactsSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ViewModel.GroupContactsSelectionChangedCommand.Execute(GroupContactsGrid.SelectedItems);
        }

        private void OnContactsToAddSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ViewModel.AddToGroupSelectionChangedCommand.Execute(ContactsToAddGrid.SelectedItems);
        }

        private void OnClosing(object sender, CancelEventArgs e)
        {
            if (!ViewModel.CanClose())
            {
                ViewModel.ShowError();
                e.Cancel = true;
            }
        }
    }
}
