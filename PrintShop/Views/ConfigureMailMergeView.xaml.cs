using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Solmetix.Common.ContactManagement;
using Solmetix.PrintShop.ViewModels;

namespace PrintShop.Views
{
    /// <summary>
    /// The mail-merge screen on ConfigureMailMergeViewModel. A newly picked source is loaded
    /// through Reinitialize, the grid's selection becomes SelectedContacts, and OK saves.
    /// </summary>
    public partial class ConfigureMailMergeView : Window
    {
        public ConfigureMailMergeView()
        {
            InitializeComponent();
        }

        private ConfigureMailMergeViewModel ViewModel
        {
            get { return (ConfigureMailMergeViewModel)DataContext; }
        }

        private void OnContactSourceChanged(object sender, SelectionChangedEventArgs e)
        {
            // Reinitialize sets the selection again; the source it has loaded is not loaded twice.
            if (ViewModel.SelectedContactSourceTypeItem.Value != ViewModel.ContactSourceType)
            {
                ViewModel.Reinitialize(ViewModel.SelectedContactSourceTypeItem.Value);
            }
        }

        private void OnContactsSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ViewModel.SelectedContacts = new ObservableCollection<ContactEntry>(ContactsGrid.SelectedItems.Cast<ContactEntry>());
        }

        private void OnSave(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }
}
