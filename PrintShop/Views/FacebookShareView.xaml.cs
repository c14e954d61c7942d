using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Navigation;
using Solmetix.PrintShop.ViewModels;

namespace PrintShop.Views
{
    /// <summary>
    /// The Facebook share screen on FacebookShareViewModel. Once shown it has the project's
    /// picture saved. The browser goes to each address the view model sets in WebAddress, and
    /// hands back each page it reaches, so that the login's redirect signs the user in. Closing
    /// cleans the view model up (its pictures are deleted).
    /// </summary>
    public partial class FacebookShareView : Window
    {
        private bool _navigated;

        public FacebookShareView()
        {
            InitializeComponent();
        }

        private FacebookShareViewModel ViewModel
        {
            get { return (FacebookShareViewModel)DataContext; }
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            ViewModel.PropertyChanged += OnViewModelPropertyChanged;
            ViewModel.SaveProjectAsJpeg();
        }

        private void OnViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == FacebookShareViewModel.WEB_ADDRESS_PROPERTY && !_navigated)
            {
                Browser.Navigate(new Uri(ViewModel.WebAddress));
            }
        }

        private void OnNavigated(object sender, NavigationEventArgs e)
        {
            _navigated = true;
            try
            {
                ViewModel.WebAddress = e.Uri.AbsoluteUri;
            }
            finally
            {
                _navigated = false;
            }
        }

        private void OnClosed(object sender, EventArgs e)
        {
            if (ViewModel != null)
            {
                ViewModel.PropertyChanged -= OnViewModelPropertyChanged;
                ViewModel.Cleanup();
            }
        }
    }
}
