/*
 * Backs a dialog that edits or inserts one address-book event held as an IEvent. WithEvent must
 * run before the commands or validation are used. It stores the event and, in edit mode, keeps a
 * clone so CancelAndCloseWindow can put the title and date back. Validation is delegated to the
 * event through IDataErrorInfo. ShowError reports problems by sending a UserPromptMessage through
 * the messenger to MessageTarget.
 */
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Windows.Input;
using Solmetix.Common.ContactManagement;
using Solmetix.Common.Utilities.AppMessages;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;

namespace Solmetix.PrintShop.ViewModels
{
    /// <summary>
    /// Edits or inserts one address-book event.
    /// </summary>
    [Export( typeof( EventDetailsViewModel ) )]
    public class EventDetailsViewModel : PrintShopViewModelBase, IDataErrorInfo
    {
        private const string GENERIC_ERROR_MB_HEADER = "Event Information Is Invalid";

        /// <summary>
        /// True when the dialog adds a new event. In that mode no snapshot is taken and cancelling
        /// leaves the event as edited.
        /// </summary>
        private bool _insertMode;

        private IEvent _event;
        /// <summary>
        /// The clone is taken by WithEvent in edit mode only. It stays null in insert mode, which
        /// is why CancelAndCloseWindow returns early there.
        /// </summary>
        private IEvent _originalEvent;

        [ImportingConstructor]
        public EventDetailsViewModel( object messageTarget, IMessenger messenger )
        {
            MessageTarget = messageTarget;
            DefaultMessenger = messenger;

            // Commands
            SaveEventCommand = new RelayCommand( () => SaveEvent(), () => CanSaveEvent() );
            CancelCommand = new RelayCommand( () => CancelAndCloseWindow() );
        }

        public EventDetailsViewModel( object messageTarget )
            : this( messageTarget, Messenger.Default )
        {
        }

        public IMessenger DefaultMessenger { get; set; }

        /// <summary>
        /// Sets the Event for the details view
        /// </summary>
        /// <param name="abEvent">The Event to set</param>
        /// <param name="insertMode">Determines whether the view will be used to insert or edit</param>
        public void WithEvent( IEvent abEvent, bool insertMode )
        {
            // Fields are set directly, so no ABEvent change notification is raised here.
            _event = abEvent;
            _insertMode = insertMode;

            if ( !_insertMode )
            {
                PersistOriginalEvent();
            }
        }

        public IEvent ABEvent
        {
            get { return _event; }

            set
            {
                if ( _event != value )
                {
                    _event = value;
                    RaisePropertyChanged( "ABEvent" );
                }
            }
        }

        public RelayCommand SaveEventCommand { get; private set; }
        public RelayCommand CancelCommand { get; private set; }

        public void SaveEvent()
        {
        }

        public void CancelAndCloseWindow()
        {
            if ( _insertMode )
            {
                return;
            }

            // Only the title and date are restored. The title is copied back only when the event
            // allows title edits; the date is always copied back.
            if ( _event.CanEditEventTitle )
            {
                _event.EventTitle = _originalEvent.EventTitle;
            }
            _event.EventDate = _originalEvent.EventDate;
        }

        private void PersistOriginalEvent()
        {
            _originalEvent = _event.Clone();
        }

        public void Activate()
        {
        }

        public bool CanSaveEvent()
        {
            return _event.IsValid;
        }

        public void ShowError()
        {
            // Reports one error at a time: a date error wins over a title error. When neither
            // field has an error, no prompt is sent. Each indexer read here also triggers a
            // command requery.
            string errorMessage = string.Empty;

            // Bring focus to the message box by wrapping it in a UserPromptMessage
            if ( !string.IsNullOrWhiteSpace( this[ "EventDate" ] ) )
            {
                errorMessage = this[ "EventDate" ];
            }
            else if ( !string.IsNullOrWhiteSpace( this[ "EventTitle" ] ) )
            {
                errorMessage = this[ "EventTitle" ];
            }
            else
            {
                return;
            }

            var messageEvent = new UserPromptMessage( MessageTarget, errorMessage, GENERIC_ERROR_MB_HEADER, UserPromptMessageAllowedOptions.OKCancel, UserPromptMessageType.Warning );
            DefaultMessenger.Send( messageEvent );
        }

        public void ShowError( string error, string caption )
        {
            // Sends the given text and caption as the same OK/Cancel warning prompt that the
            // parameterless overload uses.
            var messageError = new UserPromptMessage( MessageTarget, error, caption, UserPromptMessageAllowedOptions.OKCancel, UserPromptMessageType.Warning );
            DefaultMessenger.Send( messageError );
        }

        public string Error
        {
            get
            {
                // Returns empty rather than null before WithEvent, so bindings see no object-level
                // error.
                if ( _event == null )
                {
                    return string.Empty;
                }

                return _event.Error;
            }
        }

        public string this[ string columnName ]
        {
            get
            {
                if ( _event == null )
                {
                    return string.Empty;
                }

                string error = _event[ columnName ];
                // Asks WPF to re-evaluate command states after each field is validated, so Save's
                // enabled state follows the event's errors.
                CommandManager.InvalidateRequerySuggested();
                return error;
            }
        }
    }
}
