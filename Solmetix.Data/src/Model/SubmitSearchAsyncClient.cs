/*
 * Wraps an ISubmitSearchAsync server so a search can run either synchronously or through a
 * delegate's asynchronous call. A nested tracker records each operation by its userState, relays
 * progress and completion to listeners, and reports cancellation back to the server. The client's
 * two events only forward subscriptions to the tracker created in the constructor.
 */
using System;
using System.ComponentModel;
using AsyncGen;
using SASync = System.Threading.SendOrPostCallback;

namespace Solmetix.Data.Model
{
    public class SubmitSearchAsyncClient : ClientBase<ISubmitSearchAsync>
    {
        delegate SearchResponse SubmitDelegate(object userState, ISubmitSearchAsyncCallback callback);
        SubmitTracker _submitTracker;

        public event AsyncCompletedEventHandler<SearchResponse> SearchCompleted
        {
            add { _submitTracker.OperationCompleted += value; }
            remove { _submitTracker.OperationCompleted -= value; }
        }

        public event ProgressChangedEventHandler<string> SearchProgressChanged
        {
            add { _submitTracker.SearchProgressChanged += value; }
            remove { _submitTracker.SearchProgressChanged -= value; }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SubmitSearchAsyncClient"/> class.
        /// </summary>
        /// <param name="server">The server.</param>
        public SubmitSearchAsyncClient(ISubmitSearchAsync server)
            : base(server)
        {
            _submitTracker = new SubmitTracker(Server, this);
        }

        /// <summary>
        /// CreateOperation and CompleteOperation bracket the call, and the finally block completes
        /// the operation even when Server.Submit throws.
        /// </summary>
        public SearchResponse Submit(object userState)
        {
            _submitTracker.CreateOperation(userState);
            try
            {
                return Server.Submit(userState, _submitTracker);
            }
            finally
            {
                _submitTracker.CompleteOperation(userState);
            }
        }

        public void SubmitAsync(object userState)
        {
            _submitTracker.CreateOperation(userState);
            SubmitDelegate d = new SubmitDelegate(Server.Submit);
            // The tracker serves both as the callback the server reports progress to and as the
            // completion routine, and userState is passed again as the async state.
            d.BeginInvoke(userState, _submitTracker, _submitTracker.PostOperationCompleted, userState);
        }

        public void SubmitAsyncCancel(object userState)
        {
            // Throws ArgumentException whenever the tracker reports that it could not cancel the
            // operation for this userState.
            if (_submitTracker.TryCancelOperation(userState) == false)
                throw new ArgumentException();
        }

        class SubmitTracker : OperationTracker<ISubmitSearchAsync, SubmitSearchAsyncClient, SubmitDelegate, SearchResponse>, ISubmitSearchAsyncCallback
        {
            public SubmitTracker(ISubmitSearchAsync server, SubmitSearchAsyncClient client)
                : base(server, client) { }

            public event ProgressChangedEventHandler<string> SearchProgressChanged;

            protected override void CallEndInvoke(SubmitDelegate d, IAsyncResult iar, out SearchResponse output)
            {
                // EndInvoke returns the server's SearchResponse, or rethrows what Submit threw on
                // the worker.
                output = d.EndInvoke(iar);
            }

            protected virtual void OnSearchProgressChanged(object args)
            {
                if (SearchProgressChanged != null)
                    SearchProgressChanged(client, (ProgressChangedEventArgs<string>)args);
            }

            /// <summary>
            /// Posts the progress to listeners, then returns the cancel flag for this userState, so
            /// the server learns of a cancel at its next progress report.
            /// </summary>
            bool ISubmitSearchAsyncCallback.ReportSearchProgress(string approximateResult, int percentage, object userState)
            {
                PostProgress(OnSearchProgressChanged, percentage, approximateResult, userState);
                return IsOperationCancelled(userState);
            }
        }
    }
}
