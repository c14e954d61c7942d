/*
 * Supplies fixed sample data at design time for a mail-merge configuration view: a collection of
 * contact groups and a collection of contacts. Neither property has a backing field or a setter.
 * Each read runs its getter again and creates new ContactGroup and ContactEntry objects in a new
 * ObservableCollection, so changes made through one returned collection are not seen by the next
 * read. The class has no base type, so these two getters are all it offers.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using Solmetix.Common.ContactManagement;

namespace Solmetix.PrintShop.ViewModels.Design
{
    public class ConfigureMailMergeViewModelDesign
    {
        /// <summary>
        /// Each read returns 36 entries that refer to only two group objects. bluefield is added
        /// once after its first contacts, then the alternating run below adds crew 18 times and
        /// bluefield 17 more times, so a bound list shows 36 rows alternating between the same two
        /// instances.
        /// </summary>
        public ObservableCollection<ContactGroup> Groups
        {
            get
            {
                var contactGroups = new ObservableCollection<ContactGroup>();
                // The three named contacts are handed to bluefield before bluefield is added to
                // the collection.
                var bluefield = new ContactGroup { Description = "Bluefield" };
                var firstContact = new ContactEntry { FirstName = "Alex", LastName = "Morgan" };
                var secondContact = new ContactEntry { FirstName = "Jamie", LastName = "Parker" };
                var thirdContact = new ContactEntry { FirstName = "Sam", LastName = "Taylor" };
                bluefield.AddContactToGroup(firstContact);
                bluefield.AddContactToGroup(secondContact);
                bluefield.AddContactToGroup(thirdContact);
                contactGroups.Add(bluefield);

                // crew receives a description but no AddContactToGroup call anywhere in this
                // getter.
                var crew = new ContactGroup { Description = "Crew" };
                var blankContact1 = new ContactEntry();
                // These assignments rename the same three ContactEntry objects already passed to
                // bluefield.AddContactToGroup; no new contacts are created for these names.
                firstContact.FirstName = "Robin";
                firstContact.LastName = "Hale";
                var blankContact2 = new ContactEntry();
                secondContact.FirstName = "Chris";
                secondContact.LastName = "Brooks";
                var blankContact3 = new ContactEntry();
                thirdContact.FirstName = "Pat";
                thirdContact.LastName = "Quinn";
                // The three blank contacts have no properties set and go to bluefield rather than
                // crew, which brings bluefield to six AddContactToGroup calls in total.
                bluefield.AddContactToGroup(blankContact1);
                bluefield.AddContactToGroup(blankContact2);
                bluefield.AddContactToGroup(blankContact3);

                // ObservableCollection accepts the same instance repeatedly, so each Add here
                // appends another reference to an existing group rather than a new group.
                contactGroups.Add(crew);
                contactGroups.Add(bluefield);
                contactGroups.Add(crew);
                contactGroups.Add(bluefield);
                contactGroups.Add(crew);
                contactGroups.Add(bluefield);
                contactGroups.Add(crew);
                contactGroups.Add(bluefield);
                contactGroups.Add(crew);
                contactGroups.Add(bluefield);
                contactGroups.Add(crew);
                contactGroups.Add(bluefield);
                contactGroups.Add(crew);
                contactGroups.Add(bluefield);
                contactGroups.Add(crew);
                contactGroups.Add(bluefield);
                contactGroups.Add(crew);
                contactGroups.Add(bluefield);
                contactGroups.Add(crew);
                contactGroups.Add(bluefield);
                contactGroups.Add(crew);
                contactGroups.Add(bluefield);
                contactGroups.Add(crew);
                contactGroups.Add(bluefield);
                contactGroups.Add(crew);
                contactGroups.Add(bluefield);
                contactGroups.Add(crew);
                contactGroups.Add(bluefield);
                contactGroups.Add(crew);
                contactGroups.Add(bluefield);
                contactGroups.Add(crew);
                contactGroups.Add(bluefield);
                contactGroups.Add(crew);
                contactGroups.Add(bluefield);
                contactGroups.Add(crew);

                return contactGroups;
            }
        }

        /// <summary>
        /// Each read returns 33 entries built from three instances. alex, jamie and sam are added
        /// once each, then alex and jamie alternate ten times each, then sam is added ten times, so
        /// each contact appears 11 times.
        /// </summary>
        public ObservableCollection<ContactEntry> Contacts
        {
            get
            {
                var contactList = new ObservableCollection<ContactEntry>();
                // alex is the only contact given address fields (street line, city, state and
                // ZIP); jamie and sam carry names alone.
                var alex = new ContactEntry
                {
                    FirstName = "Alex",
                    LastName = "Morgan",
                    PrimaryAddressLine1 = "Hello Lane",
                    PrimaryCity = "Columbus",
                    PrimaryState = "OH",
                    PrimaryZip = "43215"
                };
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
                contactList.Add(alex);
                contactList.Add(jamie);
                contactList.Add(alex);
                contactList.Add(jamie);
                contactList.Add(alex);
                contactList.Add(jamie);
                contactList.Add(alex);
                contactList.Add(jamie);
                contactList.Add(alex);
                contactList.Add(jamie);
                contactList.Add(alex);
                contactList.Add(jamie);
                contactList.Add(alex);
                contactList.Add(jamie);
                //missing data
                contactList.Add(sam);
                contactList.Add(sam);
                contactList.Add(sam);
                contactList.Add(sam);
                contactList.Add(sam);
                contactList.Add(sam);
                contactList.Add(sam);
                contactList.Add(sam);
                contactList.Add(sam);
                contactList.Add(sam);
                return contactList;
            }
        }
    }
}
