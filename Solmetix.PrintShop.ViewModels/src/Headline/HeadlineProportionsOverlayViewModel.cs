/*
 * Exposes the ready-made headline proportions as overlay items for a design-desk view. The public
 * constructor supplies a FileWrapper, and the internal one accepts any IFileWrapper, which is
 * passed to ReadyMadeHeadlineProportions. Its Proportions are copied once into a new
 * ObservableCollection, so later changes to that source are not reflected in Items.
 */
using System.Collections.ObjectModel;
using Solmetix.Common.Utilities;
using Solmetix.PrintShop.Interfaces;
using Solmetix.PrintShop.Models;
using GalaSoft.MvvmLight;

namespace Solmetix.PrintShop.ViewModels.Headline
{
    public class HeadlineProportionsOverlayViewModel : ViewModelBase, IDesignDeskOverlayViewModel
    {
        #region Fields

        private ObservableCollection<IDesignDeskOverlayModel> _items;
        private ReadyMadeHeadlineProportions _readyMadeProportions;

        #endregion

        #region Properties

        public ObservableCollection<IDesignDeskOverlayModel> Items
        {
            get { return _items; }
            set
            {
                // The setter compares references, so assigning the same collection raises nothing.
                // Passing true broadcasts the old and new collections through the MvvmLight
                // messenger as well as raising PropertyChanged.
                if (_items != value)
                {
                    var oldValue = _items;
                    _items = value;
                    RaisePropertyChanged("Items", oldValue, _items, true);
                }
            }
        }

        #endregion

        #region Constructors

        public HeadlineProportionsOverlayViewModel()
            : this(new FileWrapper())
        {
        }

        internal HeadlineProportionsOverlayViewModel(IFileWrapper fileWrapper)
        {
            _readyMadeProportions = new ReadyMadeHeadlineProportions(fileWrapper);
            _items = new ObservableCollection<IDesignDeskOverlayModel>(_readyMadeProportions.Proportions);
        }

        #endregion
    }
}
