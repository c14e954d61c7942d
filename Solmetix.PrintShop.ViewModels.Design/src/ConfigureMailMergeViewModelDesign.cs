using System.Collections.ObjectModel;
using System.ComponentModel;
using Solmetix.Common.ContactManagement;

namespace Solmetix.PrintShop.ViewModels.Design
{
    /// <summary>
    /// Design-time data for mail merge setup; it has no base class, unlike the other design view
    /// models here.
    /// </summary>
    public class ConfigureMailMergeViewModelDesign
    {
        public ObservableCollection<ContactGroup> Groups
        {
            get
            {
                // Group setup matches ManageAddressBookViewModelDesign.ContactGroups: renames
                // after the first Add change the objects already in Bluefield, and the three blank
                // entries also go into Bluefield.
                var contactGroups = new ObservableCollection<ContactGroup>();
                var anc = new ContactGroup { Description = "Bluefield" };
                var rmc = new ContactEntry { FirstName = "Alex", LastName = "Morgan" };
                var mmc = new ContactEntry { FirstName = "Jamie", LastName = "Parker" };
                var emc = new ContactEntry { FirstName = "Sam", LastName = "Taylor" };
                anc.AddContactToGroup(rmc);
                anc.AddContactToGroup(mmc);
                anc.AddContactToGroup(emc);
                contactGroups.Add(anc);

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
                anc.AddContactToGroup(mw);
                anc.AddContactToGroup(anp);
                anc.AddContactToGroup(vmp);

                // The two shared instances alternate, 35 adds in all (18 Crew, 17 Bluefield), so
                // the list is long enough to scroll.
                contactGroups.Add(qmc);
                contactGroups.Add(anc);
                contactGroups.Add(qmc);
                contactGroups.Add(anc);
                contactGroups.Add(qmc);
                contactGroups.Add(anc);
                contactGroups.Add(qmc);
                contactGroups.Add(anc);
                contactGroups.Add(qmc);
                contactGroups.Add(anc);
                contactGroups.Add(qmc);
                contactGroups.Add(anc);
                contactGroups.Add(qmc);
                contactGroups.Add(anc);
                contactGroups.Add(qmc);
                contactGroups.Add(anc);
                contactGroups.Add(qmc);
                contactGroups.Add(anc);
                contactGroups.Add(qmc);
                contactGroups.Add(anc);
                contactGroups.Add(qmc);
                contactGroups.Add(anc);
                contactGroups.Add(qmc);
                contactGroups.Add(anc);
                contactGroups.Add(qmc);
                contactGroups.Add(anc);
                contactGroups.Add(qmc);
                contactGroups.Add(anc);
                contactGroups.Add(qmc);
                contactGroups.Add(anc);
                contactGroups.Add(qmc);
                contactGroups.Add(anc);
                contactGroups.Add(qmc);
                contactGroups.Add(anc);
                contactGroups.Add(qmc);

                return contactGroups;
            }
        }

        public ObservableCollection<ContactEntry> Contacts
        {
            get
            {
                var contactList = new ObservableCollection<ContactEntry>();
                // Only Alex has an address, so the merge preview can show one filled address
                // beside contacts that have none.
                var anc = new ContactEntry
                {
                    FirstName = "Alex",
                    LastName = "Morgan",
                    PrimaryAddressLine1 = "Hello Lane",
                    PrimaryCity = "Columbus",
                    PrimaryState = "OH",
                    PrimaryZip = "43215"
                };
                // Jamie and Sam have names only, giving rows with empty address fields.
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
                contactList.Add(anc);
                contactList.Add(rmc);
                contactList.Add(anc);
                contactList.Add(rmc);
                contactList.Add(anc);
                contactList.Add(rmc);
                contactList.Add(anc);
                contactList.Add(rmc);
                contactList.Add(anc);
                contactList.Add(rmc);
                contactList.Add(anc);
                contactList.Add(rmc);
                contactList.Add(anc);
                contactList.Add(rmc);
                //missing data
                contactList.Add(mmc);
                // Sam is added ten times at the end, so the last rows all lack address data.
                contactList.Add(mmc);
                contactList.Add(mmc);
                contactList.Add(mmc);
                contactList.Add(mmc);
                contactList.Add(mmc);
                contactList.Add(mmc);
                contactList.Add(mmc);
                contactList.Add(mmc);
                contactList.Add(mmc);
                return contactList;
            }
        }
    }
}
