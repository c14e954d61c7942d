using System.Collections.Generic;
using System.Collections.ObjectModel;
using Solmetix.Common.ContactManagement;
using Solmetix.PrintShop.Interfaces;
using Solmetix.PrintShop.Interfaces.ViewModels;
using GalaSoft.MvvmLight.Command;
using Solmetix.PrintShop.ViewModels.Design;

namespace Solmetix.PrintShop.ViewModels.Design
{
    public class ManageAddressBookViewModelDesign : PrintShopViewModelBase
    {
        public ManageAddressBookViewModelDesign()
        {
        }

        public ContactEntry SelectedContact
        {
            // A new instance on each read means two reads never return the same object, so
            // reference comparisons against Contacts items will not match.
            get { return new ContactEntry { FirstName = "Alex", LastName = "Morgan" }; }
            set { }
        }

        public ContactGroup SelectedContactGroup
        {
            get
            {
                // The group is rebuilt on each read; Sam Taylor is added three times, so the group
                // list shows duplicates unless AddContactToGroup rejects repeats.
                var g = new ContactGroup { Description = "Bluefield" };
                var anc = new ContactEntry { FirstName = "Alex", LastName = "Morgan" };
                var rmc = new ContactEntry { FirstName = "Jamie", LastName = "Parker" };
                var mmc = new ContactEntry { FirstName = "Sam", LastName = "Taylor" };
                g.AddContactToGroup(anc);
                g.AddContactToGroup(rmc);
                g.AddContactToGroup(mmc);
                g.AddContactToGroup(mmc);
                g.AddContactToGroup(mmc);
                return g;
            }

            set { }
        }

        public ContactGroup SelectedGroup
        {
            get
            {
                // Deliberately left with no contacts, giving the designer an empty group alongside
                // the filled SelectedContactGroup.
                var g = new ContactGroup { Description = "Bluefield" };
                return g;
            }

            set { }
        }

        public string ContactSearchText
        {
            get { return "Hale"; }
            set { }
        }

        public string AddToGroupContactSearchText
        {
            get { return "Taylor"; }
            set { }
        }

        public ObservableCollection<ContactEntry> GroupContacts
        {
            get
            {
                // Nine entries that reuse three instances, enough rows to fill the grid whose
                // height GroupContactsGridHeight fixes at 155.
                var contactList = new ObservableCollection<ContactEntry>();
                var anc = new ContactEntry { FirstName = "Alex", LastName = "Morgan" };
                var rmc = new ContactEntry { FirstName = "Jamie", LastName = "Parker" };
                var mmc = new ContactEntry { FirstName = "Sam", LastName = "Taylor" };


                contactList.Add(anc);
                contactList.Add(rmc);
                contactList.Add(mmc);
                contactList.Add(anc);
                contactList.Add(rmc);
                contactList.Add(anc);
                contactList.Add(rmc);
                contactList.Add(anc);
                contactList.Add(rmc);
                return contactList;
            }
        }

        public ObservableCollection<ContactEntry> Contacts
        {
            get
            {
                // Five rows drawn from three instances; Alex and Jamie each appear twice.
                var contactList = new ObservableCollection<ContactEntry>();
                var anc = new ContactEntry { FirstName = "Alex", LastName = "Morgan" };
                var rmc = new ContactEntry { FirstName = "Jamie", LastName = "Parker" };
                var mmc = new ContactEntry { FirstName = "Sam", LastName = "Taylor" };


                contactList.Add(anc);
                contactList.Add(rmc);
                contactList.Add(mmc);
                contactList.Add(anc);
                contactList.Add(rmc);
                return contactList;
            }
        }

        public ObservableCollection<ContactGroup> ContactGroups
        {
            get
            {
                // Bluefield first gets Alex, Jamie and Sam; the renames further down change those
                // same objects, so the group ends up showing Robin Hale, Chris Brooks and Pat
                // Quinn.
                var contactGroups = new ObservableCollection<ContactGroup>();
                var anc = new ContactGroup { Description = "Bluefield" };
                var rmc = new ContactEntry { FirstName = "Alex", LastName = "Morgan" };
                var mmc = new ContactEntry { FirstName = "Jamie", LastName = "Parker" };
                var emc = new ContactEntry { FirstName = "Sam", LastName = "Taylor" };
                anc.AddContactToGroup(rmc);
                anc.AddContactToGroup(mmc);
                anc.AddContactToGroup(emc);
                contactGroups.Add(anc);

                // Crew never receives any contacts, so it always shows as an empty group.
                var qmc = new ContactGroup { Description = "Crew" };
                var mw = new ContactEntry();
                rmc.FirstName = "Robin";
                rmc.LastName = "Hale";
                var anp = new ContactEntry();
                mmc.FirstName = "Chris";
                mmc.LastName = "Brooks";
                var vmp = new ContactEntry();
                emc.FirstName = "Pat";
                emc.LastName = "Quinn";
                // These three blank entries go into Bluefield, not Crew, so Bluefield holds six
                // members and three of them have no names.
                anc.AddContactToGroup(mw);
                anc.AddContactToGroup(anp);
                anc.AddContactToGroup(vmp);

                // The same two group instances are added three times each, giving six rows that
                // share two objects.
                contactGroups.Add(qmc);
                contactGroups.Add(anc);
                contactGroups.Add(qmc);
                contactGroups.Add(anc);
                contactGroups.Add(qmc);
                contactGroups.Add(anc);
                return contactGroups;
            }
        }


        /// <summary>
        /// Null leaves selection-driven lists empty in the designer; any binding that reads these
        /// must cope with null.
        /// </summary>
        public IEnumerable<ContactEntry> ContactsToAdd { get => null; set { } }
        public IEnumerable<ContactEntry> SelectedContacts { get => null; set { } }
        public IEnumerable<ContactEntry> ContactsToDelete { get => null; set { } }


        public int GroupContactsGridHeight
        {
            get { return 155; }
        }

        public bool AddToGroupIsVisible
        {
            get => true;
            set { }
        }

        public bool SearchIsActive
        {
            get => false;
            set { }
        }

        public bool AddToGroupSearchIsActive
        {
            get => false;
            set { }
        }

        public bool AreContactsToAddSelected
        {
            get => true;
            set { }
        }

        private bool IsASingleContactSelected { get => true; set { } }

        private bool AreContactsSelected { get => true; set { } }

        private bool IsAContactSelected()
        {
            return true;
        }


        private bool IsAGroupSelected()
        {
            return true;
        }


        private bool IsGroupContactSelectedToBeModified()
        {
            return true;
        }

        public RelayCommand ShowAddToGroupCommand { get; set; }
        public RelayCommand<System.Collections.IList> AddToGroupSelectionChangedCommand { get; set; }
        public RelayCommand<System.Collections.IList> GroupContactsSelectionChangedCommand { get; set; }
        public RelayCommand<System.Collections.IList> LoadContactsToDeleteCollectionCommand { get; set; }
        public RelayCommand ContactSearchCommand { get; set; }
        public RelayCommand HideAddToGroupCommand { get; set; }
        public RelayCommand SaveDescriptionCommand { get; set; }
        public RelayCommand AddContactCommand { get; set; }
        public RelayCommand DeleteContactsCommand { get; set; }
        public RelayCommand AddGroupCommand { get; set; }
        public RelayCommand DeleteGroupCommand { get; set; }
        public RelayCommand AddContactsToGroupCommand { get; set; }
        public RelayCommand RemoveContactsFromGroupCommand { get; set; }
        public RelayCommand ViewContactDetailsCommand { get; set; }

        /// <summary>
        /// Lifecycle members return fixed answers: closing is always allowed and going back never
        /// is.
        /// </summary>
        public void Activate() { }
        public void Reset() { }
        public bool CanClose() => true;
        public bool CanGoBack() => false;

    }
}
