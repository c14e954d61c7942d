using System.Collections.ObjectModel;
using System.Windows.Controls;
using Solmetix.PrintShop.Interfaces;
using GalaSoft.MvvmLight;

namespace Solmetix.PrintShop.ViewModels
{
    /// <summary>
    /// Describes the API of the design desk overlay view model
    /// </summary>
    public interface IDesignDeskOverlayViewModel : ICleanup
    {
        /// <summary>
        /// Gets or sets the items displayed in the overlay
        /// </summary>
        ObservableCollection<IDesignDeskOverlayModel> Items { get; set; }
    }
}
