/*
 * Stands in at design time for an address-book management view, returning fixed sample contacts,
 * groups, search texts and flags. Each getter that returns an object builds new ContactEntry,
 * ContactGroup and collection instances on every read, so nothing a bound view changes survives to
 * the next read. The non-command setters discard their values. ContactsToAdd, SelectedContacts and
 * ContactsToDelete read null, the commands are unassigned, and Activate and Reset do nothing.
 */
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
            // A new contact is built on each read, so an item a view selected never matches a
            // later read by reference.
            get { return new ContactEntry { FirstName = "Alex", LastName = "Morgan" }; }
            set { }
        }

        /// <summary>
        /// Builds a group named Bluefield with three new contacts and passes sam to
        /// AddContactToGroup three times; how many entries the group keeps then depends on
        /// AddContactToGroup.
        /// </summary>
        public ContactGroup SelectedContactGroup
        {
            get
            {
                var g = new ContactGroup { Description = "Bluefield" };
                var alex = new ContactEntry { FirstName = "Alex", LastName = "Morgan" };
                var jamie = new ContactEntry { FirstName = "Jamie", LastName = "Parker" };
                var sam = new ContactEntry { FirstName = "Sam", LastName = "Taylor" };
                g.AddContactToGroup(alex);
                g.AddContactToGroup(jamie);
                g.AddContactToGroup(sam);
                g.AddContactToGroup(sam);
                g.AddContactToGroup(sam);
                return g;
            }

            set { }
        }

        public ContactGroup SelectedGroup
        {
            get
            {
                // Unlike SelectedContactGroup, this group gets only a description and no contacts.
                return new ContactGroup { Description = "Bluefield" };
            }

            set { }
        }

        /// <summary>
        /// Fixed sample search terms: "Hale" for the contact search and "Taylor" for the
        /// add-to-group search. Both setters ignore input.
        /// </summary>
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

        /// <summary>
        /// Nine entries built from three instances: alex and jamie four times each, and sam once.
        /// </summary>
        public ObservableCollection<ContactEntry> GroupContacts
        {
            get
            {
                var contactList = new ObservableCollection<ContactEntry>();
                var alex = new ContactEntry { FirstName = "Alex", LastName = "Morgan" };
                var jamie = new ContactEntry { FirstName = "Jamie", LastName = "Parker" };
                var sam = new ContactEntry { FirstName = "Sam", LastName = "Taylor" };


                contactList.Add(alex);
                contactList.Add(jamie);
                contactList.Add(sam);
                contactList.Add(alex);
                contactList.Add(jamie);
                contactList.Add(alex);
                contactList.Add(jamie);
                contactList.Add(alex);
                contactList.Add(jamie);
                return contactList;
            }
        }

        /// <summary>
        /// Five entries: alex and jamie twice each, and sam once.
        /// </summary>
        public ObservableCollection<ContactEntry> Contacts
        {
            get
            {
                var contactList = new ObservableCollection<ContactEntry>();
                var alex = new ContactEntry { FirstName = "Alex", LastName = "Morgan" };
                var jamie = new ContactEntry { FirstName = "Jamie", LastName = "Parker" };
                var sam = new ContactEntry { FirstName = "Sam", LastName = "Taylor" };


                contactList.Add(alex);
                contactList.Add(jamie);
                contactList.Add(sam);
                contactList.Add(alex);
                contactList.Add(jamie);
                return contactList;
            }
        }

        /// <summary>
        /// Built the same way as the mail-merge design's Groups but shorter. bluefield is added
        /// once, then crew and bluefield alternate three times each, giving seven entries over two
        /// group objects (bluefield 4, crew 3).
        /// </summary>
        public ObservableCollection<ContactGroup> ContactGroups
        {
            get
            {
                var contactGroups = new ObservableCollection<ContactGroup>();
                var bluefield = new ContactGroup { Description = "Bluefield" };
                var firstContact = new ContactEntry { FirstName = "Alex", LastName = "Morgan" };
                var secondContact = new ContactEntry { FirstName = "Jamie", LastName = "Parker" };
                var thirdContact = new ContactEntry { FirstName = "Sam", LastName = "Taylor" };
                bluefield.AddContactToGroup(firstContact);
                bluefield.AddContactToGroup(secondContact);
                bluefield.AddContactToGroup(thirdContact);
                contactGroups.Add(bluefield);

                var crew = new ContactGroup { Description = "Crew" };
                var blankContact1 = new ContactEntry();
                // Renames the three contacts already passed to bluefield instead of creating new
                // ones. The blank contacts below also go to bluefield, and crew gets no contacts.
                firstContact.FirstName = "Robin";
                firstContact.LastName = "Hale";
                var blankContact2 = new ContactEntry();
                secondContact.FirstName = "Chris";
                secondContact.LastName = "Brooks";
                var blankContact3 = new ContactEntry();
                thirdContact.FirstName = "Pat";
                thirdContact.LastName = "Quinn";
                bluefield.AddContactToGroup(blankContact1);
                bluefield.AddContactToGroup(blankContact2);
                bluefield.AddContactToGroup(blankContact3);

                contactGroups.Add(crew);
                contactGroups.Add(bluefield);
                contactGroups.Add(crew);
                contactGroups.Add(bluefield);
                contactGroups.Add(crew);
                contactGroups.Add(bluefield);
                return contactGroups;
            }
        }


        /// <summary>
        /// These selection collections always read null and discard assignments, so anything that
        /// reads them must handle null.
        /// </summary>
        public IEnumerable<ContactEntry> ContactsToAdd { get => null; set { } }
        public IEnumerable<ContactEntry> SelectedContacts { get => null; set { } }
        public IEnumerable<ContactEntry> ContactsToDelete { get => null; set { } }


        public int GroupContactsGridHeight
        {
            get { return 155; }
        }

        /// <summary>
        /// The flags are fixed: AddToGroupIsVisible and AreContactsToAddSelected read true, both
        /// search flags read false, and every setter ignores values.
        /// </summary>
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

        /// <summary>
        /// The private selection checks are fixed to true regardless of any selection.
        /// </summary>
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

        /// <summary>
        /// None of these commands is created here, so each reads null unless assigned; unlike the
        /// other setters, these auto-properties keep whatever is assigned.
        /// </summary>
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
        /// The lifecycle members are fixed: Activate and Reset do nothing, CanClose always returns
        /// true, and CanGoBack always returns false.
        /// </summary>
        public void Activate() { }
        public void Reset() { }
        public bool CanClose() => true;
        public bool CanGoBack() => false;

    }
}
