#region

using System;
using System.ComponentModel;

using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using Solmetix.Common.Utilities.AppMessages;

#endregion

namespace Solmetix.PrintShop.ViewModels
{
    public class SaveGuideViewModel : ViewModelBase, IDataErrorInfo
    {
        #region Validation Constants

        /// <summary>
        /// Must match the property name exactly, since it serves both as the change-notification
        /// name and the validation switch key.
        /// </summary>
        private const string FRIENDLY_NAME = "FriendlyName";
        private const string FRIENDLY_NAME_REQURIED = "Please enter a name for the guide.";
        /// <summary>
        /// The message text hard-codes 25, so keep it in step with FRIENDLY_NAME_MAX_LENGTH.
        /// </summary>
        private const string FRIENDLY_NAME_TOO_LONG = "The name is too long.  Please use 25 characters or less.";
        private const int FRIENDLY_NAME_MAX_LENGTH = 25;

        #endregion

        #region Proped-Backing Variables

        private string _friendlyName;
        private readonly Action<string> _saveGuide;

        #endregion

        #region Public Properties

        public string FriendlyName
        {
            get
            {
                return this._friendlyName;
            }

            set
            {
                if (this._friendlyName != value)
                {
                    // Clone throws if the field is null; the constructor sets it to empty so this
                    // only holds until null is assigned.
                    var previousValue = (string)this._friendlyName.Clone();
                    this._friendlyName = value;
                    // The final true broadcasts the old and new values through the MVVM Light
                    // messenger as well as raising PropertyChanged.
                    RaisePropertyChanged(FRIENDLY_NAME, previousValue, value, true);
                }
            }
        }

        #endregion

        #region Commands

        public RelayCommand SaveCommand
        {
            get;
            private set;
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Save hands the typed name to saveGuide, which saves the guide under it, and closes the
        /// screen.
        /// </summary>
        public SaveGuideViewModel(Action<string> saveGuide)
        {
            this._saveGuide = saveGuide;
            // Starts empty, not null, so the first setter call can clone the previous value; an
            // empty name is invalid, so Save starts disabled.
            this._friendlyName = String.Empty;
            this.SaveCommand = new RelayCommand(
                () => this.Save(),
                () => this.CanSave);
        }

        #endregion

        #region Private Methods

        private void Save()
        {
            this._saveGuide(this._friendlyName);
            MessengerInstance.Send(new CloseWindowMessage(this, false));
        }

        #endregion

        #region IDataErrorInfo Members

        /// <summary>
        ///     Gets an error message indicating what is wrong with this object.
        /// </summary>
        /// <returns>
        ///     An error message indicating what is wrong with this object. The default is an empty string ("").
        /// </returns>
        public string Error
        {
            get
            {
                // Null means no object-level error; only per-property errors are reported.
                return null;
            }
        }

        /// <summary>
        ///     Gets the error message for the property with the given name.
        /// </summary>
        /// <returns>
        ///     The error message for the property. The default is an empty string ("").
        /// </returns>
        /// <param name="propertyName">The name of the property whose error message to get. </param>
        public string this[string propertyName]
        {
            get
            {
                return this.GetValidationError(propertyName);
            }
        }

        #endregion

        #region Private String Validation Members

        private static readonly string[] ValidatedProperties =
                                         {
                                             FRIENDLY_NAME
                                         };

        private string GetValidationError(string propertyName)
        {
            // Any property not listed is reported as valid, so new validated properties must be
            // added here and in the switch.
            if (Array.IndexOf(ValidatedProperties, propertyName) < 0)
            {
                return null;
            }

            string error = null;

            switch (propertyName)
            {
                case FRIENDLY_NAME:
                    error = this.ValidateFriendlyName();
                    break;
            }

            return error;
        }

        private string ValidateFriendlyName()
        {
            // Whitespace-only names count as missing.
            if (String.IsNullOrWhiteSpace(this._friendlyName))
            {
                return FRIENDLY_NAME_REQURIED;
            }

            // Length counts UTF-16 units, so 25 letters pass and 26 fail, whitespace included.
            if (this._friendlyName.Length > FRIENDLY_NAME_MAX_LENGTH)
            {
                return FRIENDLY_NAME_TOO_LONG;
            }

            return null;
        }

        #endregion

        #region Property Bindings

        public Boolean CanSave
        {
            get
            {
                return this.ValidateSave();
            }
        }

        #endregion

        #region Private Validation Methods

        private Boolean ValidateSave()
        {
            // Save is enabled exactly when the name passes the same rules the binding shows as
            // errors.
            return this.ValidateFriendlyName() == null;
        }

        #endregion
    }
}
