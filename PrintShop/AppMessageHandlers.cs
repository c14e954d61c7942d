using System;
using GalaSoft.MvvmLight.Messaging;
using Solmetix.Common.Utilities.Analytics;
using Solmetix.Common.Utilities.AppMessages;

namespace PrintShop
{
    /// <summary>
    /// The program's answers to the prompt, error and analytics messages that the view models send
    /// on the messenger. Each prompt is shown while the sender waits in Send, so the sender reads
    /// the answer right after Send; the asynchronous prompt's show hands it to Execute. This class
    /// names no WPF type: the start hands in MessageBoxWrapper's Show overloads as the shows. The
    /// messenger holds its recipients weakly, so the caller keeps this object.
    /// </summary>
    public class AppMessageHandlers
    {
        public AppMessageHandlers(IMessenger messenger,
                                  Action<UserPromptMessage> showPrompt,
                                  Action<UserPromptMessageAsync> showAsyncPrompt,
                                  Action<ErrorPromptMessage> showError,
                                  IAnalyticsMonitor analyticsMonitor)
        {
            // A message is handed only to the handlers of its own type, so an asynchronous prompt
            // is shown once, by its own show.
            messenger.Register(this, showPrompt, true);
            messenger.Register(this, showAsyncPrompt, true);
            messenger.Register(this, showError, true);
            messenger.Register<RecordAnalytics>(this, message => analyticsMonitor.TrackFeature(message.FeatureName), true);
        }
    }
}
