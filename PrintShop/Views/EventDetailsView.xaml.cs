using System.ComponentModel;
using System.Windows;
using Solmetix.PrintShop.ViewModels;

namespace PrintShop.Views
{
    /// <summary>
    /// The event details screen on EventDetailsViewModel, editing the event handed to WithEvent.
    /// Save closes it with the result true; any other close undoes the edits through the view
    /// model's Cancel.
    /// </summary>
    public partial class EventDetailsView : Window
    {
        public EventDetailsView()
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
                ((EventDetailsViewModel)DataContext).CancelCommand.Execute(null);
            }
        }
    }
}
