using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using Solmetix.Common.ContactManagement;
using Solmetix.PrintShop.ViewModels;

namespace PrintShop.Views
{
    /// <summary>
    /// The address book screen on ManageAddressBookViewModel. The grids hand their selections to the
    /// view model's selection commands; a group without a name keeps the window open. New Contact and
    /// View Details open the contact details screen.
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

        /// <summary>
        /// The contact details screen on the selected contact; a saved edit is written through
        /// UpdateContact.
        /// </summary>
        private void OnViewContactDetails(object sender, RoutedEventArgs e)
        {
            ContactEntry contact = ViewModel.SelectedContact;
            if (ShowContactDetails(contact, false))
            {
                ViewModel.UpdateContact(contact.Id, contact);
            }
        }

        /// <summary>
        /// The contact details screen on a new contact; a saved one is added through AddContact.
        /// </summary>
        private void OnNewContact(object sender, RoutedEventArgs e)
        {
            var contact = new ContactEntry();
            if (ShowContactDetails(contact, true))
            {
                ViewModel.AddContact(contact);
            }
        }

        private static bool ShowContactDetails(ContactEntry contact, bool insertMode)
        {
            var details = IoC.GetInstance<ContactDetailsViewModel>();
            details.WithContact(contact, insertMode);
            return WindowService.ShowDialog(target => details) == true;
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
