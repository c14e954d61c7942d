/*
 * A base view model that holds the print-shop and address-book models for derived classes, plus a
 * message target and an ErrorMessage property that raises change notification.
 */
using Solmetix.PrintShop.Interfaces;
using GalaSoft.MvvmLight;

namespace Solmetix.PrintShop.ViewModels
{
    public class PrintShopViewModelBase : ViewModelBase
    {
        #region Properties

        /// <summary>
        /// Derived classes assign these models; they are not set here.
        /// </summary>
        protected IPrintShopModel Model { get; set; }
        protected IAddressBookModel AddressBookModel { get; set; }
        public object MessageTarget { get; set; }

        #region ErrorMessage

        private string _error = null;
        public string ErrorMessage
        {
            get { return _error; }
            protected set
            {
                // Assigning an equal string raises nothing.
                if (value != _error)
                {
                    _error = value;
                    RaisePropertyChanged("ErrorMessage");
                }
            }
        }

        #endregion

        #endregion

        #region Events

        public void Close()
        {
        }

        #endregion
    }
}
