using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Solmetix.Common.Utilities;
using Solmetix.Controls;
using Solmetix.PrintShop.Interfaces.ProjectModel.DesignElements.TableSupport;
using Solmetix.PrintShop.Models;
using Solmetix.PrintShop.ViewModels;

namespace PrintShop.Views
{
    /// <summary>
    /// The open project's window on OpenProjectViewModel. The screens around the project open from
    /// its buttons, each handed the open project's classes (OpenProject); the chosen headline
    /// overlay goes to the headline change manager, the chosen cells to the selected table.
    /// </summary>
    public partial class OpenProjectView : Window
    {
        private readonly EventHandler _requery;

        public OpenProjectView()
        {
            InitializeComponent();

            // The panels' commands are asked again on each requery, as WindowService asks the
            // window's own. CommandManager holds the handler weakly, so the window keeps it.
            _requery = (sender, e) =>
            {
                if (ViewModel != null)
                {
                    WindowService.RaiseCanExecuteChanged(ViewModel.HeadlinePanel);
                    WindowService.RaiseCanExecuteChanged(ViewModel.TablePanel);
                }
            };
            CommandManager.RequerySuggested += _requery;
            Closed += (sender, e) => CommandManager.RequerySuggested -= _requery;
        }

        private OpenProjectViewModel ViewModel
        {
            get { return (OpenProjectViewModel)DataContext; }
        }

        private void SaveAs(object sender, RoutedEventArgs e)
        {
            AppErrors result = OpenProject.View.SaveAs();
            if (result != AppErrors.ProjectSaved && result != AppErrors.None)
            {
                ShowError.ShowErrorDialog(result, string.Empty, this);
            }
        }

        private void OpenSaveGuide(object sender, RoutedEventArgs e)
        {
            WindowService.ShowDialog(target => new SaveGuideViewModel());
        }

        private void OpenEmailShare(object sender, RoutedEventArgs e)
        {
            WindowService.ShowDialog(target => new EmailShareViewModel(target, OpenProject.View));
        }

        private void OpenFacebookShare(object sender, RoutedEventArgs e)
        {
            WindowService.ShowDialog(target => new FacebookShareViewModel(target, OpenProject.View));
        }

        private void ApplyHeadlineShape(object sender, SelectionChangedEventArgs e)
        {
            var shape = ((ListBox)sender).SelectedItem as ReadyMadeHeadlineShape;
            if (shape != null)
            {
                OpenProject.HeadlineChangeManager.ChangeHeadlineShapeWarp(shape.ShapeWarp);
            }
        }

        private void ApplyHeadlinePosition(object sender, SelectionChangedEventArgs e)
        {
            var position = ((ListBox)sender).SelectedItem as ReadyMadeHeadlinePosition;
            if (position != null)
            {
                OpenProject.HeadlineChangeManager.ChangeHeadlinePositionWarp(position.PositionWarp);
            }
        }

        private void ApplyHeadlineProportion(object sender, SelectionChangedEventArgs e)
        {
            var proportion = ((ListBox)sender).SelectedItem as ReadyMadeHeadlineProportion;
            if (proportion != null)
            {
                OpenProject.HeadlineChangeManager.ChangeHeadlineProportionWarp(proportion.ProportionWarp);
            }
        }

        private void OnTableCellsSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (ViewModel.SelectedTable != null)
            {
                ViewModel.SelectedTable.Select(TableCells.SelectedItems.Cast<ITableCell>());
            }
        }
    }
}
