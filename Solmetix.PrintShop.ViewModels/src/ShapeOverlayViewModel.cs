/*
 * Supplies the design desk overlay with ready-made shapes delivered through a completion callback.
 * Items stays null until ReadyMadeShapes calls ShapeSearchCompleted. That method stores the shapes
 * as Items, then passes the same shapes and any error on to the callback the caller supplied.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Solmetix.Common.Data;
using Solmetix.Common.Utilities;
using Solmetix.PrintShop.Interfaces;
using Solmetix.PrintShop.Models;
using Solmetix.PrintShop.SKUs;
using GalaSoft.MvvmLight;

namespace Solmetix.PrintShop.ViewModels
{
    public class ShapeOverlayViewModel : ViewModelBase, IDesignDeskOverlayViewModel
    {
        private ObservableCollection<IDesignDeskOverlayModel> _items;
        private ReadyMadeShapes _readyMadeShapes;
        private Action<IEnumerable<ReadyMadeShape>, Exception> _callback;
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

        public ShapeOverlayViewModel(Action<IEnumerable<ReadyMadeShape>, Exception> callback)
        {
            _callback = callback;

            // _callback is assigned first, so it is already in place when ReadyMadeShapes reports
            // its result through ShapeSearchCompleted.
            _readyMadeShapes = new ReadyMadeShapes(ShapeSearchCompleted);
        }

        private void ShapeSearchCompleted(IEnumerable<ReadyMadeShape> shapes, Exception ex)
        {
            // Items is set before the caller's callback runs, so code inside the callback already
            // sees the new list.
            Items = new ObservableCollection<IDesignDeskOverlayModel>(shapes);
            _callback(shapes, ex);
        }
    }
}
