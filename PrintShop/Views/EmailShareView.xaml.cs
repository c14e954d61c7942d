using System.Windows;
using Solmetix.PrintShop.ViewModels;

namespace PrintShop.Views
{
    /// <summary>
    /// The e-mail share screen on EmailShareViewModel. A PasswordBox can't be bound, so its
    /// password is handed to the view model as it is typed.
    /// </summary>
    public partial class EmailShareView : Window
    {
        public EmailShareView()
        {
            InitializeComponent();
        }

        private void OnPasswordChanged(object sender, RoutedEventArgs e)
        {
            ((EmailShareViewModel)DataContext).SMTPHostPassword = Password.Password;
        }
    }
}
