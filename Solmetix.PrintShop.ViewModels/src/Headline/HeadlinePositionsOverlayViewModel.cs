/*
 * Exposes the ready-made headline positions as overlay items for a design-desk view. The public
 * constructor supplies a FileWrapper, and the internal one accepts any IFileWrapper, which is
 * passed to ReadyMadeHeadlinePositions. Its Positions are copied once into a new
 * ObservableCollection, so later changes to that source are not reflected in Items.
 */
using System.Collections.ObjectModel;
using Solmetix.Common.Utilities;
using Solmetix.PrintShop.Interfaces;
using Solmetix.PrintShop.Models;
using GalaSoft.MvvmLight;

namespace Solmetix.PrintShop.ViewModels.Headline
{
    public class HeadlinePositionsOverlayViewModel : ViewModelBase, IDesignDeskOverlayViewModel
    {
        #region Fields
        
        private ObservableCollection<IDesignDeskOverlayModel> _items;
        private ReadyMadeHeadlinePositions _readyMadePositions;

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

        public HeadlinePositionsOverlayViewModel()
            : this(new FileWrapper())
        {            
        }

        internal HeadlinePositionsOverlayViewModel(IFileWrapper fileWrapper)
        {
            _readyMadePositions = new ReadyMadeHeadlinePositions(fileWrapper);
            _items = new ObservableCollection<IDesignDeskOverlayModel>(_readyMadePositions.Positions);
        }

        #endregion
    }
}
