/*
 * Stands in at design time for the main view model and exposes a single OpenChildWindowCommand
 * property. Nothing assigns the command, so it reads null unless a caller sets it.
 */
using System.Windows;
using System.Windows.Input;
using Solmetix.PrintShop.Interfaces.ProjectModel;
using Solmetix.PrintShop.Interfaces.ViewModels;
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
