using System.Windows;
using Solmetix.PrintShop.ViewModels;

namespace PrintShop.Views
{
    /// <summary>
    /// The product store screen on ProductStoreViewModel, whose page is set before it opens
    /// (SetProductStoreHtml). DocumentHtml is the page's HTML text, not an address, so the browser
    /// takes it through NavigateToString (WebBrowserUtility.BindableSource takes an address).
    /// </summary>
    public partial class ProductStoreView : Window
    {
        public ProductStoreView()
        {
            InitializeComponent();
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            Browser.NavigateToString(((ProductStoreViewModel)DataContext).DocumentHtml);
        }
    }
}
