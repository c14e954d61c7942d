/*
 * Stands in at design time for an upcoming-events view, supplying a selected sample event, a list
 * of sample events and a NotificationDays value of 7. Every event comes from AddressBook.NewEvent
 * on each read and is dated relative to DateTime.Today, so the dates shift with the day the view
 * is shown. The commands are unassigned, and the methods named after commands do nothing.
 */
using Solmetix.Common.ContactManagement;
using Solmetix.PrintShop.Interfaces.ViewModels;
using Solmetix.PrintShop.ViewModels.Design;
using GalaSoft.MvvmLight.Command;
using System;
using System.Collections.ObjectModel;

namespace Solmetix.PrintShop.ViewModels.Design
{
    public class UpcomingEventsViewModelDesign : PrintShopViewModelBase
    {
        public UpcomingEventsViewModelDesign()
        {
             
        }

        public IEvent SelectedEvent
        {
            get
            {
                // A new event is created on each read and dated today; the empty setter discards
                // any selection a view makes.
                IEvent newEvent = AddressBook.NewEvent();
                newEvent.EventTitle = "Alex's Birthday";
                newEvent.EventDate = DateTime.Today;
                return newEvent;
            }
            set { }
        }

        public RelayCommand AddEventCommand { get; set; }
        public RelayCommand EditEventCommand { get; set; }
        public RelayCommand DeleteEventCommand { get; set; }


        public ObservableCollection<IEvent> UpcomingEvents
        {
            get
            {
                // Fifteen entries made from three events dated today, tomorrow (AddDays(1)) and
                // the day after (AddDays(2)). The trio is added five times in the same order, so
                // each row repeats one of those three instances every third position.
                var eventList = new ObservableCollection<IEvent>();
                IEvent aEvent = AddressBook.NewEvent();
                aEvent.EventTitle = "Alex's Birthday";
                aEvent.EventDate = DateTime.Today;
                IEvent bEvent = AddressBook.NewEvent();
                bEvent.EventTitle = "Sam's Birthday";
                bEvent.EventDate = DateTime.Today.AddDays(1);
                IEvent cEvent = AddressBook.NewEvent();
                cEvent.EventTitle = "Drew's Birthday";
                cEvent.EventDate = DateTime.Today.AddDays(2);
                eventList.Add(aEvent);
                eventList.Add(bEvent);
                eventList.Add(cEvent);
                eventList.Add(aEvent);
                eventList.Add(bEvent);
                eventList.Add(cEvent);
                eventList.Add(aEvent);
                eventList.Add(bEvent);
                eventList.Add(cEvent);
                eventList.Add(aEvent);
                eventList.Add(bEvent);
                eventList.Add(cEvent);
                eventList.Add(aEvent);
                eventList.Add(bEvent);
                eventList.Add(cEvent);
                return eventList;
            }
        }

        /// <summary>
        /// Fixed at 7 with a setter that discards values.
        /// </summary>
        public double NotificationDays
        {
            get { return 7; }
            set { }
        }

        /// <summary>
        /// These are ordinary methods with empty bodies rather than command objects, so calling
        /// them has no effect.
        /// </summary>
        public void DeleteCommand() { }
        public void AddCommand() { }
        public void UpdateCommand() { }
        public void CloseWindowCommand() {}
    }
}
