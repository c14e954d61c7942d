/*
 * Stands in at design time for an event details view, supplying one sample event dated today, a
 * no-op Activate method, and two command fields that stay null.
 */
using Solmetix.Common.ContactManagement;
using Solmetix.PrintShop.Interfaces.ViewModels;
using Solmetix.PrintShop.ViewModels.Design;
using GalaSoft.MvvmLight.Command;
using System;

namespace Solmetix.PrintShop.ViewModels.Design
{
    public class EventDetailsViewModelDesign : PrintShopViewModelBase
    {
        public EventDetailsViewModelDesign()
        {
        }
        public IEvent ABEvent
        {
            get
            {
                // Each read takes a new event from AddressBook.NewEvent and stamps it with
                // DateTime.Today, the local date at that moment; the empty setter discards
                // assigned values.
                IEvent addEvent = AddressBook.NewEvent();
                addEvent.EventTitle = "Alex's Birthday";
                addEvent.EventDate = DateTime.Today;
                return addEvent;
            }
            set{}
        }
        public void Activate() { }
        public RelayCommand SaveEventCommand;
        public RelayCommand CancelCommand;
    }
}
