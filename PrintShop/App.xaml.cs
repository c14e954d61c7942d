using System.Collections.Generic;
using System.IO;
using System.Windows;
using GalaSoft.MvvmLight.Messaging;
using Solmetix.Common.Utilities;
using Solmetix.Common.Utilities.Analytics;
using Solmetix.Controls;
using Solmetix.Data.Model;
using Solmetix.PrintShop.Interfaces;
using Solmetix.PrintShop.Resources;
using Solmetix.PrintShop.SKUs;
using Solmetix.PrintShop.ViewModels;

namespace PrintShop
{
    /// <summary>
    /// The start: the edition config beside the exe, the log, the data layer, the answers to the
    /// view models' messages and the MEF container, then the main window on MainViewModel.
    /// </summary>
    public partial class App : Application
    {
        private readonly IAnalyticsMonitor _analyticsMonitor = new DummyAnalyticsMonitor();
        private AppMessageHandlers _messageHandlers;
        private readonly RunOnce _runOnce = new RunOnce();

        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);

            // Without a valid edition config the load fails and the program runs as the base edition.
            SKU.Load(Constants.SKUConfigFile);

            // One instance at a time: a second one says that the program already runs and exits.
            RunOnce.Result running = _runOnce.Start(SKU.SProductTitle_FS);
            if (running != RunOnce.Result.AppNotRunning)
            {
                Messages.SShowError(running);
                Shutdown();
                return;
            }

            // The edition's splash image, a resource of this assembly, until the main window shows.
            new SplashScreen(SKU.SplashResourceName).Show(true);

            Logger.SCreate(Constants.UserDataPath, (int)Logger.Level.Info, Logger.Constants.FileCount_Default);

            ErrorCode dataLayer = DataProvider.Init();
            if (dataLayer != ErrorCode.Ok)
            {
                Logger.SLogLine(this, Logger.Level.Error, "The data layer did not start: " + dataLayer);
            }

            _analyticsMonitor.Start();
            IMessageBoxWrapper messageBox = new MessageBoxWrapper();
            _messageHandlers = new AppMessageHandlers(Messenger.Default, messageBox.Show, messageBox.Show, messageBox.Show, _analyticsMonitor);
            WindowService.Register(Messenger.Default);

            IoC.InitializeWithMef();
            MainViewModel main = IoC.GetInstance<MainViewModel>();
            MainWindow = new MainWindow { DataContext = main };
            main.Activate();
            MainWindow.Show();
        }

        /// <summary>
        /// Lets a new instance start while this one ends (a restart); OnExit finds it released.
        /// </summary>
        internal void StopRunOnce()
        {
            _runOnce.Stop();
        }

        protected override void OnExit(ExitEventArgs e)
        {
            // The parts list their temp files under "TempFileNames" so that they can be deleted.
            var tempFileNames = Resources["TempFileNames"] as List<string>;
            if (tempFileNames != null)
            {
                foreach (string tempFileName in tempFileNames)
                {
                    try
                    {
                        File.Delete(tempFileName);
                    }
                    catch (IOException)
                    {
                        // Still in use; the system's temp folder clean-up takes it.
                    }
                }
            }

            _analyticsMonitor.Stop();
            Logger.SStop();
            _runOnce.Stop();
            base.OnExit(e);
        }
    }
}
