using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using GalaSoft.MvvmLight.Messaging;
using Solmetix.Common.ContactManagement;
using Solmetix.PrintShop.SKUs;
using Solmetix.PrintShop.ViewModels;

namespace PrintShop.Views
{
    /// <summary>
    /// The mail-merge screen on ConfigureMailMergeViewModel. A newly picked source is loaded
    /// through Reinitialize, the grid's selection becomes SelectedContacts, and OK saves.
    /// </summary>
    public partial class ConfigureMailMergeView : Window
    {
        /// <summary>
        /// The sources that list the contacts that their import screen previews.
        /// </summary>
        private static readonly Dictionary<ContactSources, ContactImportMethod> Imports = new Dictionary<ContactSources, ContactImportMethod>
        {
            { ContactSources.Google, ContactImportMethod.Google },
            { ContactSources.Yahoo, ContactImportMethod.Yahoo },
            { ContactSources.Outlook, ContactImportMethod.Outlook },
            { ContactSources.FlatFile, ContactImportMethod.FlatFile },
            { ContactSources.TPS2Dot1, ContactImportMethod.TPS21 },
            { ContactSources.TPS23, ContactImportMethod.TPS23 }
        };

        public ConfigureMailMergeView()
        {
            InitializeComponent();
            DataContextChanged += (sender, e) => ViewModel.PropertyChanged += OnViewModelPropertyChanged;
        }

        private ConfigureMailMergeViewModel ViewModel
        {
            get { return (ConfigureMailMergeViewModel)DataContext; }
        }

        private void OnContactSourceChanged(object sender, SelectionChangedEventArgs e)
        {
            // Reinitialize sets the selection again; the source it has loaded is not loaded twice.
            // An imported source is first filled by its import screen in preview mode, which keeps
            // the contacts out of the user's address book; the 2.3 import only where the edition allows it.
            ContactSources source = ViewModel.SelectedContactSourceTypeItem.Value;
            if (source != ViewModel.ContactSourceType)
            {
                ContactImportMethod import;
                if (Imports.TryGetValue(source, out import) && (import != ContactImportMethod.TPS23 || SKU.AllowTPS23Import))
                {
                    WindowService.ShowDialog(target => new ContactsViewModel(target, import, Messenger.Default, false));
                }
                ViewModel.Reinitialize(source);
            }
        }

        /// <summary>
        /// Contacts selected by the view model (Select from Group) are selected in the grid.
        /// </summary>
        private void OnViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            List<ContactEntry> selected = e.PropertyName == "SelectedContacts" ? ViewModel.SelectedContacts.ToList() : null;
            if (selected != null && !selected.SequenceEqual(ContactsGrid.SelectedItems.Cast<ContactEntry>()))
            {
                ContactsGrid.SelectedItems.Clear();
                foreach (ContactEntry contact in ContactsGrid.Items.Cast<ContactEntry>().Where(selected.Contains).ToList())
                {
                    ContactsGrid.SelectedItems.Add(contact);
                }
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
