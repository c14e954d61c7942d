using System;
using System.Collections.Generic;
using GalaSoft.MvvmLight.Messaging;
using Solmetix.Common.Utilities.AppMessages;

namespace PrintShop.Tests.ViewModels
{
    /// <summary>
    /// The windows' side of the view models' messages, registered on Messenger.Default as the
    /// start registers it: a prompt is answered with Answer before Send returns.
    /// </summary>
    internal sealed class Dialogs : IDisposable
    {
        public readonly List<UserPromptMessage> Prompts = new List<UserPromptMessage>();
        public readonly List<CloseWindowMessage> Closed = new List<CloseWindowMessage>();
        public readonly List<string> Analytics = new List<string>();
        public UserPromptMessageResult Answer = UserPromptMessageResult.OK;

        public Dialogs()
        {
            Messenger.Default.Register<UserPromptMessage>(this, Prompt);
            Messenger.Default.Register<CloseWindowMessage>(this, Closed.Add);
            Messenger.Default.Register<RecordAnalytics>(this, message => Analytics.Add(message.FeatureName));
        }

        private void Prompt(UserPromptMessage message)
        {
            Prompts.Add(message);
            message.PromptMessageResult = Answer;
        }

        public void Dispose()
        {
            Messenger.Default.Unregister(this);
        }
    }
}
