using System.Windows;
using System.Windows.Input;
using Solmetix.Common.ProductCatalog;
using Solmetix.PrintShop.Interfaces.Managers;
using Solmetix.PrintShop.Interfaces.Managers.Invoke;
using Solmetix.PrintShop.Interfaces.Managers.UI;
using Solmetix.PrintShop.Interfaces.ProjectModel;
using Solmetix.PrintShop.Interfaces.Services.XPressService;
using Solmetix.PrintShop.Interfaces.ViewModels;
using Solmetix.PrintShop.Interfaces.Views;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Threading;
using GalaSoft.MvvmLight.Messaging;
using GalaSoft.MvvmLight.Command;
using Solmetix.PrintShop.ViewModels.Design;

namespace Solmetix.PrintShop.ViewModels.Design
{
    public class MainViewModelDesign : PrintShopViewModelBase
    {
        public MainViewModelDesign()
        {
        }
        
        public ICommand OpenChildWindowCommand { get; set; }
    }
}
