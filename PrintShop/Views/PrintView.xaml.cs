using System;
using System.Windows;
using System.Windows.Controls;
using PrintShop.ProjectModel;
using Solmetix.Controls;
using Solmetix.PrintShop.ViewModels;

namespace PrintShop.Views
{
    /// <summary>
    /// The print screen on PrintViewModel over the open project: the printer and its ticket, the
    /// pages and the output size (changed on the output size screen). Print sends the project's
    /// pages, all or the range typed, to the chosen printer with its ticket (drawn by the
    /// PageRenderer stand-in). Closing disposes the view model's print queues.
    /// </summary>
    public partial class PrintView : Window
    {
        private const string INVALID_PAGE_RANGE = "Type a page number or a range such as 2-5.";

        public PrintView()
        {
            InitializeComponent();
        }

        private PrintViewModel ViewModel
        {
            get { return (PrintViewModel)DataContext; }
        }

        /// <summary>
        /// The output size starts from the paper's size in inches at the current scales, as
        /// PrintViewModel starts it; OK hands the new size and scales back to the print screen.
        /// </summary>
        private void OpenOutputSize(object sender, RoutedEventArgs e)
        {
            PrintOutputSizeViewModel outputSize = null;
            double width = Convert.ToDouble(OpenProject.Data.PaperStock.Width) / 96;
            double height = Convert.ToDouble(OpenProject.Data.PaperStock.Height) / 96;
            if (WindowService.ShowDialog(target => outputSize = new PrintOutputSizeViewModel(width, height, ViewModel.PercentageScaleWidth, ViewModel.PercentageScaleHeight)) == true)
            {
                ViewModel.AbsolutePrintWidth = outputSize.AbsoluteWidth;
                ViewModel.AbsolutePrintHeight = outputSize.AbsoluteHeight;
                ViewModel.PercentageScaleWidth = outputSize.ScaleWidth;
                ViewModel.PercentageScaleHeight = outputSize.ScaleHeight;
            }
        }

        private void OnPrint(object sender, RoutedEventArgs e)
        {
            if (!ViewModel.IsPageRangeValid)
            {
                Messages.SShowError(INVALID_PAGE_RANGE);
                return;
            }

            PageRenderer.Print(OpenProject.Data, ViewModel.PrintQueue, ViewModel.IsPageRangeSelect ? ViewModel.PageRange : default(PageRange));
            DialogResult = true;
        }

        private void OnClosed(object sender, EventArgs e)
        {
            if (ViewModel != null)
            {
                ViewModel.Cleanup();
            }
        }
    }
}
