/*
 * Supplies the design desk overlay with the ready-made raster image frames as its items. The
 * frames are loaded once in the constructor, through the given file wrapper or a default
 * FileWrapper. The Items setter lets a caller replace the list and raises a notification only when
 * the reference changes.
 */
using System.Collections.ObjectModel;
using Solmetix.Common.Utilities;
using Solmetix.PrintShop.Interfaces;
using Solmetix.PrintShop.Models;
using GalaSoft.MvvmLight;

namespace Solmetix.PrintShop.ViewModels.RasterImage
{
    public class RasterImageFramesOverlayViewModel : ViewModelBase, IDesignDeskOverlayViewModel
    {
        private ObservableCollection<IDesignDeskOverlayModel> _items;
        private ReadyMadeRasterImageFrames _readyMadeFrames;

        public RasterImageFramesOverlayViewModel()
            : this(new FileWrapper())
        {
        }

        public RasterImageFramesOverlayViewModel(IFileWrapper fileWrapper)
        {
            _readyMadeFrames = new ReadyMadeRasterImageFrames(fileWrapper);
            // The collection copies the frame list once, so later changes inside
            // ReadyMadeRasterImageFrames do not reach Items.
            _items = new ObservableCollection<IDesignDeskOverlayModel>(_readyMadeFrames.RasterImageFrames);
        }

        public ObservableCollection<IDesignDeskOverlayModel> Items
        {
            get
            {
                return _items;
            }

            set
            {
                if (_items != value)
                {
                    var old = _items;
                    _items = value;
                    RaisePropertyChanged("Items", old, value, true);
                }
            }
        }
    }
}
