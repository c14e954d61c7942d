/*
 * Stands in at design time for a contact details view, exposing one fully populated sample
 * contact, an Activate method and two command properties. Activate does nothing, and neither
 * command is assigned here, so both read null unless a caller sets them.
 */
using Solmetix.Common.ContactManagement;
using Solmetix.PrintShop.Interfaces.ViewModels;
using GalaSoft.MvvmLight.Command;
using Solmetix.PrintShop.ViewModels.Design;

namespace Solmetix.PrintShop.ViewModels.Design
{
    public class ContactDetailsViewModelDesign : PrintShopViewModelBase
    {
        public ContactDetailsViewModelDesign()
        {
        }
        public ContactEntry Contact
        {
            // Every read builds a new ContactEntry, and there is no setter, so edits a bound view
            // makes to one returned instance are gone on the next read.
            get
            {
                return new ContactEntry
                {
                    FirstName = "Robin",
                    MiddleInitial = "L",
                    LastName = "Hale",
                    JobTitle = "Programmer",
                    PrimaryAddressLine1 = "100 Sample Cir.",
                    PrimaryCity = "Springfield",
                    PrimaryState = "OH",
                    PrimaryZip = "12345-6789",
                    PrimaryCountry = "United States of America",
                    HomePhone = "555-555-0100",
                    SecondaryAddressLine1 = "Work",
                    SecondaryAddressLine2 = "At Bluefield",
                    SecondaryCity = "Riverton",
                    SecondaryState = "OH",
                    SecondaryZip = "12345",
                    Email1 = "robin_h@mail.example",
                    Email2 = "robin.hale@bluefield.example",
                    MobilePhone = "555-555-0100"
                };
            }           
        }

        public void Activate() { }
        public RelayCommand CancelCommand { get; set; }
        public RelayCommand SaveContactCommand { get; set; }
    }
}
