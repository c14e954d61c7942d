using System.Linq;
using System.Windows;
using System.Windows.Controls;
using PrintShop.ProjectModel;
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
        public OpenProjectView()
        {
            InitializeComponent();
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
