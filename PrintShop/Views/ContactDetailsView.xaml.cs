using System.ComponentModel;
using System.Windows;
using Solmetix.PrintShop.ViewModels;

namespace PrintShop.Views
{
    /// <summary>
    /// The contact details screen on ContactDetailsViewModel, editing the contact handed to
    /// WithContact. Save closes it with the result true; any other close undoes the edits through
    /// the view model's Cancel.
    /// </summary>
    public partial class ContactDetailsView : Window
    {
        public ContactDetailsView()
        {
            InitializeComponent();
        }

        private void OnSave(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }

        private void OnClosing(object sender, CancelEventArgs e)
        {
            if (DialogResult != true)
            {
                ((ContactDetailsViewModel)DataContext).CancelCommand.Execute(null);
            }
        }
    }
}
