using System;
using System.Windows;
using Solmetix.Controls.CommonDialogs;
using Solmetix.PrintShop.SKUs;

namespace PrintShop.Views
{
    /// <summary>
    /// The art library's window on ArtLibraryViewModel. Import... asks for an image file to add to
    /// the user library.
    /// </summary>
    public partial class ArtLibraryView : Window
    {
        public ArtLibraryView()
        {
            InitializeComponent();
        }

        private ArtLibraryViewModel ViewModel
        {
            get { return (ArtLibraryViewModel)DataContext; }
        }

        private void Import(object sender, RoutedEventArgs e)
        {
            var dialog = new OpenFileDlg();
            if (dialog.ShowDialog(Constants.Filters.ReadableImageTypes, Environment.GetFolderPath(Environment.SpecialFolder.MyPictures), false))
            {
                ViewModel.Import(dialog.FileName);
            }
        }
    }
}
