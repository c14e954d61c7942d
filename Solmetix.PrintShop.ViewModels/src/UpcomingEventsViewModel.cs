/*
 * Lists address book events that fall within a window starting today, sorted by next occurrence.
 * UpcomingEvents is re-queried from AddressBook.Events on every read and holds no state of its
 * own. Each change that affects it (the window settings, adds, edits, deletes or RefreshView)
 * raises a change notification for UpcomingEvents so bound views read it again. The update and
 * delete commands follow SelectedEvent, and Cleanup releases the address book reference.
 */
using System;
using System.Linq;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;

using Solmetix.Common.ContactManagement;
using Solmetix.PrintShop;
using Solmetix.PrintShop.ViewModels;


using GalaSoft.MvvmLight.Command;

namespace Solmetix.PrintShop.ViewModels
{
    [Export(typeof(UpcomingEventsViewModel))]
    public class UpcomingEventsViewModel : PrintShopViewModelBase
    {
        #region Private Variables

        private AddressBook _addressBook;
        private IEvent _selectedEvent;
        private int _notificationDays;
        private bool _filterEvents;
        /// <summary>
        ///     Initializes a new instance of the <see cref="UpcomingEventsViewModel" /> class.
        /// </summary>
        public UpcomingEventsViewModel()
        {
            // Defaults are a seven-day window with filtering on, so a new instance shows only
            // events due within the next week.
            this._notificationDays = 7;
            this._filterEvents = true;
            // Both commands are enabled only while SelectedEvent is non-null; RelayCommand asks
            // IsEventSelected whenever the view requeries them.
            UpdateEventCommand = new RelayCommand(() => { }, () => IsEventSelected());
            DeleteEventCommand = new RelayCommand(() => DeleteAddressBookEvent(), () => IsEventSelected());
        }

        #endregion

        #region Public Properties

        /// <summary>
        ///     Gets or sets the address book.
        /// </summary>
        /// <value>
        ///     The address book.
        /// </value>
        public AddressBook AddressBook
        {
            get 
            { 
                // Falls back to the shared AddressBook.Instance on first read.
                if (_addressBook == null)
                {
                    _addressBook = AddressBook.Instance;
                }

                return _addressBook; 
            }
            set
            {
                _addressBook = value; 
            }
        }
        public IEvent SelectedEvent
        {
            get
            {
                return this._selectedEvent;
            }

            set
            {
                if (this._selectedEvent != value)
                {
                    this._selectedEvent = value;
                    RaisePropertyChanged("SelectedEvent");
                }
            }
        }

        /// <summary>
        /// Gets or sets the notification days.
        /// </summary>
        /// <value>
        /// The notification days.
        /// </value>
        public int NotificationDays
        {
            get
            {
                return this._notificationDays;
            }

            set
            {
                // Reading the property here is the same as reading the field, since the getter
                // just returns it.
                if (NotificationDays != value)
                {
                    this._notificationDays = value;
                    RaisePropertyChanged("NotificationDays");
                    // UpcomingEvents is computed from NotificationDays, so bound lists must be
                    // told to re-read it.
                    RaisePropertyChanged("UpcomingEvents");
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether events are limited to the notification days.
        /// </summary>
        /// <value>
        /// <c>true</c> to limit events to the notification days; otherwise, <c>false</c>.
        /// </value>
        public bool FilterEvents
        {
            get
            {
                return this._filterEvents;
            }

            set
            {
                if (FilterEvents != value)
                {
                    this._filterEvents = value;
                    RaisePropertyChanged("FilterEvents");
                    // UpcomingEvents switches between its two queries on this flag, so its
                    // notification is raised too.
                    RaisePropertyChanged("UpcomingEvents");
                }
            }
        }

        public ObservableCollection<IEvent> UpcomingEvents
        {
            get
            {
                if (FilterEvents == false)
                {
                    // Even with filtering off, the list is bounded: only events from today up to
                    // ten years ahead are included, so an event eleven years away is left out.
                    var upcomingEvents = (from e in AddressBook.Events
                                          where e.NextOccurrence >= DateTime.Today &&
                                                e.NextOccurrence <= DateTime.Today.AddYears(10)
                                          orderby e.NextOccurrence
                                          select e);
                    // A new collection is built on each read, so adding to or removing from it
                    // does not change AddressBook.Events.
                    return new ObservableCollection<IEvent>(upcomingEvents);
                }
                else 
                {
                    // With NotificationDays at 7, an event from today through seven days ahead is
                    // kept and one eight days ahead is dropped; if NextOccurrence carries a time
                    // of day, a time after midnight on the seventh day also falls outside, because
                    // DateTime.Today is midnight.
                    var upcomingEvents = (from e in AddressBook.Events
                                            where e.NextOccurrence >= DateTime.Today &&
                                                  e.NextOccurrence <= DateTime.Today.AddDays(NotificationDays)
                                            orderby e.NextOccurrence
                                            select e);
                    return new ObservableCollection<IEvent>(upcomingEvents);
                }
            }
        }

        public bool AreEventsUpcoming
        {
            get
            {
                // Each read runs the full UpcomingEvents query again.
                return (UpcomingEvents.Count > 0);
            }
        }

        private bool IsEventSelected()
        {
            return (this.SelectedEvent != null);
        }

        public RelayCommand AddEventCommand
        {
            get;
            private set;
        }

        public RelayCommand UpdateEventCommand
        {
            get;
            private set;
        }

        public RelayCommand DeleteEventCommand
        {
            get;
            private set;
        }

        #endregion

        #region Public Methods

        public void RefreshView()
        {
            RaisePropertyChanged("UpcomingEvents");
        }


        public void DeleteAddressBookEvent()
        {
            // SelectedEvent must be set; the delete command checks this, but direct callers must
            // check it themselves.
            AddressBook.RemoveEvent(SelectedEvent.ID);
            RaisePropertyChanged("UpcomingEvents");
        }

        public void AddAddressBookEvent(IEvent newEvent)
        {
            // Only the title and date are handed to the address book; the ID on newEvent is not
            // used here.
            AddressBook.AddEvent(newEvent.EventTitle, newEvent.EventDate);
            RaisePropertyChanged("UpcomingEvents");
        }

        public void UpdateAddressBookEvent(IEvent updatedEvent)
        {
            // The event to change is found by its ID, and its title and date are replaced with the
            // values from updatedEvent.
            AddressBook.EditEvent(updatedEvent.ID, updatedEvent.EventTitle, updatedEvent.EventDate);
            RaisePropertyChanged("UpcomingEvents");
        }

        public override void Cleanup()
        {
            // Clearing the field means a later AddressBook read falls back to the shared instance
            // again.
            this._addressBook = null;
            base.Cleanup();
        }

        #endregion
    }
}
