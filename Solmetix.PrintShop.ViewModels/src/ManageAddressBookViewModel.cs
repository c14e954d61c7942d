namespace Solmetix.PrintShop.ViewModels {
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel.Composition;
    using System.Linq;
    using Solmetix.Common.ContactManagement;
    using Solmetix.Common.Utilities.AppMessages;
    using GalaSoft.MvvmLight.Command;
    using GalaSoft.MvvmLight.Messaging;

    [Export(typeof(ManageAddressBookViewModel))]
    public class ManageAddressBookViewModel : PrintShopViewModelBase {
        private const string ALL_CONTACTS = "All Contacts";
        private const string GROUP_NAME_REQUIRED = "Please enter a name for every group.";
        private const string GROUP_NAME_REQUIRED_MB_HEADER = "Group Name Is Required";
        private const string DELETE_GROUP_PROMPT = "Are you sure you wish to delete this group?";
        private const string DELETE_GROUP_MB_HEADER = "Delete Group Confirmation";
        private const string DELETE_CONTACTS_PROMPT = "Are you sure you wish to delete the selected contacts?";
        private const string DELETE_CONTACTS_MB_HEADER = "Delete Contacts Confirmation";
        private const string DELETE_A_CONTACT_PROMPT = "Are you sure you wish to delete this contact?";
        private const string DELETE_A_CONTACT_MB_HEADER = "Delete Contact Confirmation";
        private const int CONTACTS_GRID_LARGE_HEIGHT = 420;
        private const int CONTACTS_GRID_SMALL_HEIGHT = 155;

        private string _contactSearchText;
        private string _addToGroupContactsSearchText;

        private ContactEntry _selectedContact;
        private ContactGroup _selectedGroup;
        private ObservableCollection<ContactEntry> _groupContacts;
        private ObservableCollection<ContactGroup> _contactGroups;
        private ObservableCollection<ContactEntry> _contacts;
        private IEnumerable<ContactEntry> _contactsToAdd;
        private IEnumerable<ContactEntry> _selectedContacts;

        private bool _addToGroupIsVisible;
        private bool _areContactsToAddSelected;
        private bool _isASingleContactSelected;
        private bool _areContactsSelected;
        private bool _searchIsActive;
        private bool _addToGroupSearchIsActive;

        private AddressBook _addressBook;
        private int _groupContactGridHeight;

        // unique ID used for the "All Contacts" group
        private Guid _allContactsGroupId = Guid.Empty;

        /// <summary>
        /// Constructor for external caller: allows passing in message target, address book, and messenger
        /// </summary>
        public ManageAddressBookViewModel(
            Object messageTarget,
            AddressBook TPSAddressBook,
            IMessenger messenger) {

            MessageTarget = messageTarget;
            _addressBook = TPSAddressBook;
            DefaultMessenger = messenger;

            // Showing and hiding the panel is allowed only for a stored group, never for All
            // Contacts.
            ShowAddToGroupCommand = new RelayCommand(
                () => { AddToGroupIsVisible = true; },
                () => IsAGroupSelected());

            HideAddToGroupCommand = new RelayCommand(
                () => { AddToGroupIsVisible = false; },
                () => IsAGroupSelected());

            AddToGroupSelectionChangedCommand = new RelayCommand<IList> (
                items => {
                    LoadContactsToAdd(items);
                });

            GroupContactsSelectionChangedCommand = new RelayCommand<IList> (
                items => {
                    LoadSelectedContacts(items);
                });

            ViewContactDetailsCommand = new RelayCommand(
                () => { },
                () => IsASingleContactSelected);     // enable, if exactly 1 is selected

            DeleteContactsCommand = new RelayCommand(
                () => DeleteSelectedContacts(),
                () => AreContactsSelected);     // enable if 1+ are checked

            AddGroupCommand = new RelayCommand(
                () => AddContactGroup());

            DeleteGroupCommand = new RelayCommand(
                () => DeleteContactGroup(),
                () => IsAGroupSelected());  // enable if a group IS selected

            AddContactsToGroupCommand = new RelayCommand(
                () => AddContactsToGroup(),
                () => AreContactsToAddSelected);    // enabled if at least one contact is selected

            RemoveContactsFromGroupCommand = new RelayCommand(
                () => RemoveSelectedContactsFromGroup(),
                () => IsAGroupSelected() && AreContactsSelected);   // enable if a group IS selected and contact(s) are checked

            ContactSearchCommand = new RelayCommand(
                () => PerformContactSearch());

            ClearSearchCommand = new RelayCommand(
                () => ClearContactSearch());

            AddToGroupContactsSearchCommand = new RelayCommand(
                () => PerformAddToGroupSearch());

            ClearAddToGroupSearchCommand = new RelayCommand(
                () => ClearAddToGroupSearch());

            SaveDescriptionCommand = new RelayCommand(
                () => UpdateGroupDescription());

            //  Initialize collections
            //  -------------------------------
            _contactGroups = new ObservableCollection<ContactGroup>();
            _contacts = new ObservableCollection<ContactEntry>();
            _groupContacts = new ObservableCollection<ContactEntry>();
            _addToGroupIsVisible = false;
            _contactSearchText = string.Empty;
            _addToGroupContactsSearchText = string.Empty;
            AreContactsToAddSelected = false;
            IsASingleContactSelected = false;
            AreContactsSelected = false;
            _searchIsActive = false;
            _addToGroupSearchIsActive = false;
            // The add panel starts hidden, so the grid starts at the large height.
            GroupContactsGridHeight = CONTACTS_GRID_LARGE_HEIGHT;

            // Groups load first, and that sets the selected group, before the available contacts
            // are computed against it.
            RefreshGroups();
            RefreshAvailableContacts();
        }

        /// <summary>
        /// Constructor for external caller: allows passing in message target only
        /// </summary>
        public ManageAddressBookViewModel(
            Object messageTarget)
            : this(messageTarget, AddressBook.Instance, Messenger.Default) {
        }

        /// <summary>
        /// Returns the loaded AddressBook
        /// </summary>
        public AddressBook AddressBook {
            get {
                // This falls back to the shared instance when the constructor was given null.
                if (_addressBook == null) {
                    _addressBook = AddressBook.Instance;
                }
                return _addressBook;
            }
            private set {
                _addressBook = value;
            }
        }

        /// <summary>
        /// The contact selected in the Manage Address Book dialog
        /// </summary>
        public ContactEntry SelectedContact {
            get {
                return _selectedContact;
            }
            set {
                if (_selectedContact != value) {
                    _selectedContact = value;

                    RaisePropertyChanged("SelectedContact");
                }
            }
        }

        public IMessenger DefaultMessenger { get; set; }

        /// <summary>
        /// The contact group selected in the Manage Address Book dialog
        /// </summary>
        public ContactGroup SelectedGroup {
            get {
                return _selectedGroup;
            }
            set {
                if (_selectedGroup != value) {
                    _selectedGroup = value;
                    // All Contacts already holds every contact, so the add-to-group panel makes no
                    // sense for it and is closed.
                    if (_selectedGroup != null && _selectedGroup.ID == _allContactsGroupId) {
                        AddToGroupIsVisible = false;
                    }
                    RaisePropertyChanged("SelectedGroup");
                    RaisePropertyChanged("GroupContacts");

                    // re-lay-out available contacts
                    RefreshAvailableContacts();
                }
            }
        }

        /// <summary>
        /// The search term entered in the common/generic contact search box of the Address Book Tool View
        /// </summary>
        public String ContactSearchText {
            get {
                return _contactSearchText;
            }
            set {
                if (_contactSearchText != value) {
                    _contactSearchText = value;
                    // Editing the text cancels any active search, so the grid never shows results
                    // for text that differs from what the box holds.
                    if (_searchIsActive) {
                        SearchIsActive = false;
                        RaisePropertyChanged("GroupContacts");
                    }
                    RaisePropertyChanged("ContactSearchText");
                }
            }
        }

        /// <summary>
        /// The search term entered in the common/generic contact search box of the Add Contacts Panel
        /// </summary>
        public String AddToGroupContactSearchText {
            get {
                return _addToGroupContactsSearchText;
            }
            set {
                if (_addToGroupContactsSearchText != value) {
                    _addToGroupContactsSearchText = value;
                    // Typing here drops the panel's active search, for the same reason as the main
                    // search box.
                    if (_addToGroupSearchIsActive) {
                        AddToGroupSearchIsActive = false;
                        RaisePropertyChanged("Contacts");
                    }
                    RaisePropertyChanged("AddToGroupContactSearchText");
                }
            }
        }

        /// <summary>
        /// Returns the list of contacts belonging to the selected group
        /// </summary>
        public ObservableCollection<ContactEntry> GroupContacts {
            get {
                if (SelectedGroup == null) {
                    return null;
                }
                // Blank search text shows the whole group even when a search is flagged active, so
                // a search made only of spaces never filters.
                if (!_searchIsActive || string.IsNullOrWhiteSpace(_contactSearchText)) {
                    // A new collection is built on every read, so changes to the returned list
                    // never reach the group. The view only updates when "GroupContacts" is raised.
                    return new ObservableCollection<ContactEntry>(SelectedGroup.Contacts);
                }
                else {
                    var contacts = new ObservableCollection<ContactEntry>(SelectedGroup.Contacts);
                    // The pattern is uppercased and trimmed of every leading and trailing
                    // asterisk, while the two flags look at the raw trimmed text. For example,
                    // "*son" gives "SON" with only a leading asterisk, so it matches names ending
                    // in SON, such as Jackson. "jo*" matches names starting with JO. "*an*" or
                    // plain "an" matches names containing AN.
                    var searchText = _contactSearchText.Trim().ToUpper().Trim("*".ToCharArray());
                    bool endsWithAsterisk = _contactSearchText.Trim().EndsWith("*");
                    bool startsWithAsterisk = _contactSearchText.Trim().StartsWith("*");
                    // An asterisk on both ends and an asterisk on neither end are treated the same
                    // way, as a substring match on either the first or the last name.
                    if ((endsWithAsterisk && startsWithAsterisk) || (!endsWithAsterisk && !startsWithAsterisk)) {
                        return new ObservableCollection<ContactEntry>(
                            contacts.Where(gc => gc.FirstName.Trim().ToUpper().Contains(searchText) ||
                                gc.LastName.Trim().ToUpper().Contains(searchText)));
                    }
                    else if (startsWithAsterisk) {
                        return new ObservableCollection<ContactEntry>(
                            contacts.Where(gc => gc.FirstName.Trim().ToUpper().EndsWith(searchText) ||
                                gc.LastName.Trim().ToUpper().EndsWith(searchText)));
                    }
                    else {
                        return new ObservableCollection<ContactEntry>(
                            contacts.Where(gc => gc.FirstName.Trim().ToUpper().StartsWith(searchText) ||
                                gc.LastName.Trim().ToUpper().StartsWith(searchText)));
                    }
                }
            }
        }

        /// <summary>
        /// Returns the list of contacts that do not belong to the selected group
        /// </summary>
        public ObservableCollection<ContactEntry> Contacts {
            get {
                // With no active search the live backing collection is returned. A search returns
                // a filtered copy built from it instead.
                if (!_addToGroupSearchIsActive || string.IsNullOrWhiteSpace(_addToGroupContactsSearchText)) {
                    return _contacts;
                }
                else {
                    // This uses the same wildcard rules as GroupContacts, applied to the contacts
                    // outside the selected group.
                    var searchText = _addToGroupContactsSearchText.Trim().ToUpper().Trim("*".ToCharArray());
                    bool endsWithAsterisk = _addToGroupContactsSearchText.Trim().EndsWith("*");
                    bool startsWithAsterisk = _addToGroupContactsSearchText.Trim().StartsWith("*");
                    if ((endsWithAsterisk && startsWithAsterisk) || (!endsWithAsterisk && !startsWithAsterisk)) {
                        return new ObservableCollection<ContactEntry>(
                            _contacts.Where(gc => gc.FirstName.Trim().ToUpper().Contains(searchText) ||
                                gc.LastName.Trim().ToUpper().Contains(searchText)));
                    }
                    else if (startsWithAsterisk) {
                        return new ObservableCollection<ContactEntry>(
                            _contacts.Where(gc => gc.FirstName.Trim().ToUpper().EndsWith(searchText) ||
                                gc.LastName.Trim().ToUpper().EndsWith(searchText)));
                    }
                    else {
                        return new ObservableCollection<ContactEntry>(
                            _contacts.Where(gc => gc.FirstName.Trim().ToUpper().StartsWith(searchText) ||
                                gc.LastName.Trim().ToUpper().StartsWith(searchText)));
                    }
                }
            }
        }

        /// <summary>
        /// Returns the list of contact groups defined in the address book
        /// </summary>
        public ObservableCollection<ContactGroup> ContactGroups { get { return _contactGroups; } }

        /// <summary>
        /// List of contacts selected to be added to the group
        /// </summary>
        public IEnumerable<ContactEntry> ContactsToAdd {
            get {
                return _contactsToAdd;
            }
            set {
                if (_contactsToAdd != value) {
                    _contactsToAdd = value;
                    RaisePropertyChanged("ContactsToAdd");
                }
            }
        }

        /// <summary>
        /// List of contacts selected in the grid
        /// </summary>
        public IEnumerable<ContactEntry> SelectedContacts {
            get {
                return _selectedContacts;
            }
            set {
                if (_selectedContacts != value) {
                    _selectedContacts = value;
                    RaisePropertyChanged("SelectedContacts");
                }
            }
        }

        /// <summary>
        /// Manages the heigh of the contacts grid
        /// </summary>
        public int GroupContactsGridHeight {
            get {
                return _groupContactGridHeight;
            }
            private set {
                if (_groupContactGridHeight != value) {
                    _groupContactGridHeight = value;
                    RaisePropertyChanged("GroupContactsGridHeight");
                }
            }
        }

        /// <summary>
        /// Determines the visibility of the right side add-to-group panel
        /// </summary>
        public bool AddToGroupIsVisible {
            get {
                return _addToGroupIsVisible;
            }
            private set {
                if (_addToGroupIsVisible != value) {
                    _addToGroupIsVisible = value;
                    // The grid shrinks while the add panel is showing and grows back when the
                    // panel hides.
                    if (_addToGroupIsVisible) {
                        GroupContactsGridHeight = CONTACTS_GRID_SMALL_HEIGHT;
                    }
                    else {
                        GroupContactsGridHeight = CONTACTS_GRID_LARGE_HEIGHT;
                    }
                    RaisePropertyChanged("AddToGroupIsVisible");
                }
            }
        }

        /// <summary>
        /// Controls whether we display a search result (and the "remove search" option)
        /// </summary>
        public bool SearchIsActive {
            get { return _searchIsActive; }
            private set {
                if (_searchIsActive != value) {
                    _searchIsActive = value;
                    RaisePropertyChanged("SearchIsActive");
                }
            }
        }

        /// <summary>
        /// Controls whether we display a search result (and the "remove search" option) in the AddToGroup panel
        /// </summary>
        public bool AddToGroupSearchIsActive {
            get { return _addToGroupSearchIsActive; }
            private set {
                if (_addToGroupSearchIsActive != value) {
                    _addToGroupSearchIsActive = value;
                    RaisePropertyChanged("AddToGroupSearchIsActive");
                }
            }
        }

        /// <summary>
        /// Determines the enabled/disabled state of the "Add to Group" button
        /// </summary>
        public bool AreContactsToAddSelected {
            get {
                return _areContactsToAddSelected;
            }
            private set {
                if (_areContactsToAddSelected != value) {
                    _areContactsToAddSelected = value;
                    RaisePropertyChanged("AreContactsToAddSelected");
                }
            }
        }

        /// <summary>
        /// Determines the enable/disabled status of the edit/delete commands
        /// </summary>
        public bool IsASingleContactSelected {
            get {
                return _isASingleContactSelected;
            }
            private set {
                if (_isASingleContactSelected != value) {
                    _isASingleContactSelected = value;
                    RaisePropertyChanged("IsASingleContactSelected");
                }
            }
        }

        /// <summary>
        /// Determines the enable/disabled status of the delete, remove commands
        /// </summary>
        public bool AreContactsSelected {
            get {
                return _areContactsSelected;
            }
            private set {
                if (_areContactsSelected != value) {
                    _areContactsSelected = value;
                    RaisePropertyChanged("AreContactsSelected");
                }
            }
        }

        /// <summary>
        /// Tests whether a non-"All Contacts" group is currently selected
        /// </summary>
        private bool IsAGroupSelected() {
            // All Contacts is built here rather than read from the address book, so it is excluded
            // from group-only actions such as add, remove, delete and edit.
            return (SelectedGroup != null && SelectedGroup.ID != _allContactsGroupId);
        }

        /// <summary>
        /// Command for show "Add to group" panel
        /// </summary>
        public RelayCommand ShowAddToGroupCommand { get; private set; }

        /// <summary>
        /// Command for when selected items change in the "AddToGroup" datagrid
        /// </summary>
        public RelayCommand<IList> AddToGroupSelectionChangedCommand { get; private set; }

        /// <summary>
        /// Command for when selected items change in the main datagrid
        /// </summary>
        public RelayCommand<IList> GroupContactsSelectionChangedCommand { get; private set; }

        /// <summary>
        /// Command to perform contact search
        /// </summary>
        public RelayCommand ContactSearchCommand { get; private set; }

        /// <summary>
        /// Command to clear the current contact search
        /// </summary>
        public RelayCommand ClearSearchCommand { get; private set; }

        /// <summary>
        /// Command to perform contact search in the Add Contacts Panel
        /// </summary>
        public RelayCommand AddToGroupContactsSearchCommand { get; private set; }

        /// <summary>
        /// Command to clear the current contact search in the Add Contacts Panel
        /// </summary>
        public RelayCommand ClearAddToGroupSearchCommand { get; private set; }

        /// <summary>
        /// Command for hide "Add to group" panel
        /// </summary>
        public RelayCommand HideAddToGroupCommand { get; private set; }

        /// <summary>
        /// Command for saving the group description
        /// </summary>
        public RelayCommand SaveDescriptionCommand { get; private set; }

        /// <summary>
        /// Command for deleting a selected contact from addresss book
        /// </summary>
        public RelayCommand DeleteContactsCommand { get; private set; }

        /// <summary>
        /// Command for adding a contact grop
        /// </summary>
        public RelayCommand AddGroupCommand { get; private set; }

        /// <summary>
        /// Command for deleting a contact group from address book
        /// </summary>
        public RelayCommand DeleteGroupCommand { get; private set; }

        /// <summary>
        /// Command for adding contacts to a group
        /// </summary>
        public RelayCommand AddContactsToGroupCommand { get; private set; }

        /// <summary>
        /// Command for removing a contact from group only
        /// </summary>
        public RelayCommand RemoveContactsFromGroupCommand { get; private set; }

        /// <summary>
        /// Command for viewing an existing contact detail
        /// </summary>
        public RelayCommand ViewContactDetailsCommand { get; private set; }

        /// <summary>
        /// Loads contact groups from the address book; creates the "all contacts" group
        /// </summary>
        private void RefreshGroups() {
            _contactGroups.Clear();

            // default group that has all contacts
            var allContacts = new ContactGroup(false) { Description = ALL_CONTACTS };
            // The All Contacts group is rebuilt on every refresh, so its ID is stored again each
            // time and comparisons always use the current instance.
            _allContactsGroupId = allContacts.ID;   // save the initial Guid for the "All Contacts" group

            foreach (var contact in AddressBook.Contacts) {
                allContacts.AddContactToGroup(contact);
            }
            _contactGroups.Add(allContacts);
            // Setting the selection here hides the add panel and recomputes the available
            // contacts. It happens before the stored groups are appended, and every refresh resets
            // the selection to All Contacts.
            SelectedGroup = allContacts;    // default the selected group

            // get the groups from the address book
            foreach (var group in AddressBook.Groups) {
                _contactGroups.Add(group);
            }
        }

        /// <summary>
        /// Refreshes the set of available contacts by removing the contacts that already are in the selected group
        /// </summary>
        private void RefreshAvailableContacts() {
            _contacts.Clear();

            foreach (var contact in AddressBook.Contacts) {
                // With no group selected, every contact counts as available.
                if (SelectedGroup == null) {
                    _contacts.Add(contact);
                }
                else {
                    // only add contacts that do not belong to the currently selected group
                    if (!SelectedGroup.Contacts.Contains(contact)) {
                        _contacts.Add(contact);
                    }
                }
            }
        }

        /// <summary>
        /// Saves the summary of the contacts to add into this object for easy firing of related commands
        /// </summary>
        private void LoadContactsToAdd(IList items) {
            // Cast is deferred, so ContactsToAdd reads the grid's selection list at the moment it
            // is enumerated, not at the moment it is assigned.
            ContactsToAdd = items.Cast<ContactEntry>();
            AreContactsToAddSelected = (items.Count > 0);
        }

        /// <summary>
        /// Saves the summary of the contacts selected
        /// </summary>
        private void LoadSelectedContacts(IList items) {
            // SelectedContacts is a deferred cast over the grid's list, like ContactsToAdd.
            SelectedContacts = items.Cast<ContactEntry>();
            // An empty selection leaves both flags false, which disables view, delete and remove.
            IsASingleContactSelected = (items.Count == 1);
            AreContactsSelected = (items.Count > 0);
        }

        /// <summary>
        /// Performs a search on the main list of contacts and displays the results
        /// </summary>
        private void PerformContactSearch() {
            // Blank text does nothing and leaves any current search state unchanged.
            if (string.IsNullOrWhiteSpace(_contactSearchText)) {
                return;
            }

            SearchIsActive = true;
            RaisePropertyChanged("GroupContacts");
        }

        /// <summary>
        /// Clears a previously executed contact search and reverts to the default list of contacts
        /// </summary>
        private void ClearContactSearch() {
            ContactSearchText = string.Empty;
            SearchIsActive = false;
            RaisePropertyChanged("GroupContacts");
        }

        /// <summary>
        /// Performs a search on the add-to-groupe list of contacts and displays the results
        /// </summary>
        private void PerformAddToGroupSearch() {
            // Blank text does nothing, the same as the main search.
            if (string.IsNullOrWhiteSpace(_addToGroupContactsSearchText)) return;

            AddToGroupSearchIsActive = true;
            RaisePropertyChanged("Contacts");
        }

        /// <summary>
        /// Clears a previously executed contact search in the add-to-group panel
        /// </summary>
        private void ClearAddToGroupSearch() {
            AddToGroupContactSearchText = string.Empty;
            AddToGroupSearchIsActive = false;
            RaisePropertyChanged("GroupContacts");
        }

        /// <summary>
        /// Refreshes the contact groups and contacts lists
        /// </summary>
        public void RefreshView() {
            RefreshGroups();
            RefreshAvailableContacts();

            // refresh bound lists
            RaisePropertyChanged("SelectedGroup");
            RaisePropertyChanged("GroupContacts");
            RaisePropertyChanged("Contacts");
        }

        /// <summary>
        /// Adds a new contact to the colleciton of contacts stored by the address book and updates the view
        /// </summary>
        public void AddContact(ContactEntry newContact) {
            if (newContact == null) {
                // A null contact is rejected before the address book is touched.
                throw new ArgumentException("The new contact cannot be null");
            }

            AddressBook.AddContact(newContact);
            // All Contacts is not stored in the address book, so the new contact is added to it
            // here by hand.
            foreach (var contactGroup in ContactGroups) {
                if (contactGroup.ID == _allContactsGroupId) {
                    contactGroup.AddContactToGroup(newContact);
                    break;
                }
            }

            // The contact also joins the selected group, both in memory and in the address book,
            // unless All Contacts is selected.
            if (IsAGroupSelected()) {
                SelectedGroup.AddContactToGroup(newContact);
                AddressBook.AddContactToGroup(newContact.Id, SelectedGroup.ID);
            }

            RaisePropertyChanged("GroupContacts");
            RaisePropertyChanged("Contacts");
        }

        /// <summary>
        /// Updates and existing contact in the AddressBook and updates the contact list
        /// </summary>
        public void UpdateContact(Guid contactID, ContactEntry updatedContact) {
            if (updatedContact == null) {
                // A null update is rejected before the address book is touched.
                throw new ArgumentException("The updated contact cannot be null");
            }
            AddressBook.EditContact(contactID, updatedContact);

            RaisePropertyChanged("GroupContacts");
            RaisePropertyChanged("Contacts");
        }

        /// <summary>
        /// Redisplays the result grids
        /// </summary>
        public void RedisplayContact(ContactEntry contact) {
            RaisePropertyChanged("GroupContacts");
            RaisePropertyChanged("Contacts");
        }

        /// <summary>
        /// Deletes a specified contact from the address book and updates the relevant lists
        /// </summary>
        public void DeleteContact(ContactEntry deletedContact) {
            if (deletedContact == null) {
                throw new ArgumentException("The deleted contact cannot be null");
            }

            var message1 = new UserPromptMessage(
                MessageTarget,
                DELETE_A_CONTACT_PROMPT,
                DELETE_A_CONTACT_MB_HEADER,
                UserPromptMessageAllowedOptions.OkCancelOptions,
                UserPromptMessageType.Question);

            DefaultMessenger.Send(message1);

            // Any result other than Ok, including closing the prompt, cancels the delete.
            if (message1.PromptMessageResult != UserPromptMessageResult.Ok) {
                // user decided to NOT remove the contact
                return;
            }

            // user is ok with delete
            SelectedGroup.Contacts.RemoveContact(deletedContact);

            // The contact is removed from every group, including All Contacts, before it is
            // removed from the address book.
            foreach (var group in ContactGroups) {
                group.RemoveContactFromGroup(deletedContact);
            }

            AddressBook.RemoveContact(deletedContact.Id);

            RaisePropertyChanged("GroupContacts");
            RaisePropertyChanged("Contacts");
        }

        /// <summary>
        /// Deletes the selected contacts from the address book and updates related entities
        /// </summary>
        public void DeleteSelectedContacts() {
            var message1 = new UserPromptMessage(
                MessageTarget,
                DELETE_CONTACTS_PROMPT,
                DELETE_CONTACTS_MB_HEADER,
                UserPromptMessageAllowedOptions.OkCancelOptions,
                UserPromptMessageType.Question);

            DefaultMessenger.Send(message1);

            if (message1.PromptMessageResult != UserPromptMessageResult.Ok) {
                // user aborted
                return;
            }

            // user is ok with delete
            foreach (var contact in SelectedContacts) {
                SelectedGroup.Contacts.RemoveContact(contact);

                foreach (var group in ContactGroups) {
                    group.RemoveContactFromGroup(contact);
                }

                AddressBook.RemoveContact(contact.Id);
            }

            RaisePropertyChanged("GroupContacts");
            RaisePropertyChanged("Contacts");
        }

        /// <summary>
        /// Adds a new group to the address book and updates the view
        /// </summary>
        public void AddContactGroup() {
            // Every new group starts with this fixed name. The refresh that follows puts the
            // selection back on All Contacts.
            AddressBook.AddGroup("New Group");

            RefreshGroups();

            RaisePropertyChanged("ContactGroups");
        }

        /// <summary>
        /// Deletes the selected group from the address book and updates the view
        /// </summary>
        public void DeleteContactGroup() {
            var message1 = new UserPromptMessage(
                MessageTarget,
                DELETE_GROUP_PROMPT,
                DELETE_GROUP_MB_HEADER,
                UserPromptMessageAllowedOptions.OkCancelOptions,
                UserPromptMessageType.Question);

            DefaultMessenger.Send(message1);

            if (message1.PromptMessageResult != UserPromptMessageResult.Ok) {
                // user decided to NOT remove the group; just exit
                return;
            }

            // The command is only enabled for a stored group, so this ID always belongs to the
            // address book and never to All Contacts.
            AddressBook.RemoveGroup(SelectedGroup.ID);

            RefreshGroups();

            RaisePropertyChanged("ContactGroups");
        }

        /// <summary>
        /// Tests whether the selected group is valid, based on the validation rules for a contact group
        /// </summary>
        public bool IsGroupEditValid() {
            // All Contacts is never counted as a valid edit, so its description is never written
            // back.
            return IsAGroupSelected() && SelectedGroup.IsValid;
        }

        /// <summary>
        /// Updates the address book with the selected group's new description
        /// </summary>
        public void UpdateGroupDescription() {
            // An invalid description is not saved and stays only in memory.
            if (IsGroupEditValid()) {
                AddressBook.EditGroup(SelectedGroup.ID, SelectedGroup.Description);
            }
        }

        /// <summary>
        /// Adds the contacts slated to add to the current group and updates the address book and view
        /// </summary>
        public void AddContactsToGroup() {
            // add contacts slated to aadd to the group and update the address book with the new group membership
            foreach (var contactSelected in ContactsToAdd) {
                // The in-memory group and the address book are both updated, so they stay in step.
                SelectedGroup.AddContactToGroup(contactSelected);
                AddressBook.AddContactToGroup(contactSelected.Id, SelectedGroup.ID);
            }

            // Contacts just added now belong to the group and drop out of the available list.
            RefreshAvailableContacts();  // refresh the list of available contacts

            RaisePropertyChanged("GroupContacts");
            RaisePropertyChanged("Contacts");
        }

        /// <summary>
        /// Removes a specific contact from the current group
        /// </summary>
        public void RemoveContactFromGroup(ContactEntry deletedContact) {
            // The contact leaves only this group. It stays in the address book and reappears in
            // the available list.
            SelectedGroup.RemoveContactFromGroup(deletedContact);
            AddressBook.RemoveContactFromGroup(deletedContact.Id, SelectedGroup.ID);

            RefreshAvailableContacts();  // refresh the list of available contacts

            RaisePropertyChanged("GroupContacts");
            RaisePropertyChanged("Contacts");
        }

        /// <summary>
        /// Removes the selected contacts from the current group
        /// </summary>
        public void RemoveSelectedContactsFromGroup() {
            foreach (var contact in SelectedContacts) {
                SelectedGroup.RemoveContactFromGroup(contact);
                AddressBook.RemoveContactFromGroup(contact.Id, SelectedGroup.ID);
            }

            RefreshAvailableContacts();  // refresh the list of available contacts

            RaisePropertyChanged("GroupContacts");
            RaisePropertyChanged("Contacts");
        }

        /// <summary>
        /// Performs any actions necessary whenthe current view is opened/activated
        /// </summary>
        public void Activate() {
        }

        /// <summary>
        /// Resets the view to a default state
        /// </summary>
        public void Reset() {
        }

        /// <summary>
        /// Displays a UI error indication that there is a problem with the input
        /// </summary>
        public void ShowError() {
            // This is a warning with only an OK option, so no result needs checking.
            var message1 = new UserPromptMessage(
                MessageTarget,
                GROUP_NAME_REQUIRED,
                GROUP_NAME_REQUIRED_MB_HEADER,
                UserPromptMessageAllowedOptions.OkOption,
                UserPromptMessageType.Warning);

            DefaultMessenger.Send(message1);
        }

        /// <summary>
        /// Tests whether the bound data can close - used to check that there are no "unsaved" changes remaining
        /// </summary>
        public bool CanClose() {
            // A single invalid group, such as one with a blank name, blocks closing.
            foreach (var group in ContactGroups) {
                if(!group.IsValid) {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Tests whether the dialog can use a "Back" forward navigation option; not valid for the dialog
        /// </summary>
        public bool CanGoBack() {
            // This dialog never offers backward navigation.
            return false;
        }
    }
}
