using System;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Input;
using GalaSoft.MvvmLight.Messaging;
using Solmetix.Common.Utilities.AppMessages;

namespace PrintShop
{
    /// <summary>
    /// Opens the screens. A screen is a view model XViewModel and its view, the Window
    /// PrintShop.Views.XView (Views/XView.xaml). ShowDialog makes the view, hands it to the view
    /// model's constructor as the message target, sets the view model as the view's DataContext
    /// and shows the view as a dialog of the main window:
    ///     WindowService.ShowDialog(target => new ManageAddressBookViewModel(target));
    /// To add a screen: add Views/XView.xaml(.cs), a Window that binds XViewModel's properties and
    /// commands, and one button in MainWindow.xaml whose Click handler calls ShowDialog.
    /// The window messages are answered here: CloseWindowMessage closes the window that is its
    /// target or shows it (and starts the program again when asked to); LongProcessBeginningMessage
    /// shows the wait cursor and its text in the main window until LongProcessEndedMessage.
    /// </summary>
    public static class WindowService
    {
        public static bool? ShowDialog<TViewModel>(Func<object, TViewModel> createViewModel) where TViewModel : class
        {
            string viewName = typeof(WindowService).Namespace + ".Views." + typeof(TViewModel).Name.Replace("ViewModel", "View");
            var window = (Window)Activator.CreateInstance(typeof(WindowService).Assembly.GetType(viewName, true));
            bool closed = false;
            window.Closed += (sender, e) => closed = true;

            TViewModel viewModel = createViewModel(window);
            // A view model may ask to be closed while it is made, e.g. when what it needs is missing.
            if (closed)
            {
                return false;
            }

            window.DataContext = viewModel;
            window.Owner = Application.Current.MainWindow;

            // The view models' RelayCommands (GalaSoft.MvvmLight.Command) are not tied to WPF's
            // CommandManager, on which their code relies: each requery asks their commands again.
            EventHandler requery = (sender, e) => RaiseCanExecuteChanged(viewModel);
            CommandManager.RequerySuggested += requery;
            try
            {
                return window.ShowDialog();
            }
            finally
            {
                CommandManager.RequerySuggested -= requery;
            }
        }

        /// <summary>
        /// Answers the window messages on the application's thread, whichever thread sends them.
        /// </summary>
        public static void Register(IMessenger messenger)
        {
            Application app = Application.Current;
            messenger.Register<CloseWindowMessage>(app, message => app.Dispatcher.Invoke(() => Close(message)), true);
            messenger.Register<LongProcessBeginningMessage>(app, message => app.Dispatcher.Invoke(() => ShowBusy(true, message.Text)), true);
            messenger.Register<LongProcessEndedMessage>(app, message => app.Dispatcher.Invoke(() => ShowBusy(false, null)), true);
        }

        private static void Close(CloseWindowMessage message)
        {
            foreach (Window window in Application.Current.Windows.Cast<Window>().ToList())
            {
                if (ReferenceEquals(window, message.Target) || ReferenceEquals(window.DataContext, message.Target))
                {
                    window.Close();
                }
            }

            if (message.RestartApplication)
            {
                // The new start must not find this instance's single-instance guard.
                ((App)Application.Current).StopRunOnce();
                Process.Start(Assembly.GetEntryAssembly().Location);
                Application.Current.Shutdown();
            }
        }

        private static void ShowBusy(bool busy, string text)
        {
            Mouse.OverrideCursor = busy ? Cursors.Wait : null;
            var main = Application.Current.MainWindow as MainWindow;
            if (main != null)
            {
                main.BusyText.Text = text;
            }
        }

        internal static void RaiseCanExecuteChanged(object viewModel)
        {
            foreach (PropertyInfo property in viewModel.GetType().GetProperties())
            {
                MethodInfo raise = property.PropertyType.GetMethod("RaiseCanExecuteChanged", Type.EmptyTypes);
                object command = raise == null ? null : property.GetValue(viewModel);
                if (command != null)
                {
                    raise.Invoke(command, null);
                }
            }
        }
    }
}
