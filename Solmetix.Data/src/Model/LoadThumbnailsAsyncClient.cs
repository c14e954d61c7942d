using System;
using AsyncGen;
using System.Threading;
using System.Windows.Threading;

namespace Solmetix.Data.Model
{
    public class LoadThumbnailsAsyncClient : ClientBase<ILoadThumbnailsAsync>
    {
        /// <summary>
        /// class that describes an operation to load thumbnails
        /// </summary>
        private class LoadThumbnailsTracker : OperationTracker<ILoadThumbnailsAsync,
                                                               LoadThumbnailsAsyncClient,
                                                               LoadThumbnailsDelegate,
                                                               bool>,
                                              ILoadThumbnailsAsyncCallback
        {
            public event ProgressChangedEventHandler<string> LoadThumbnailsProgressChanged;

            public LoadThumbnailsTracker(ILoadThumbnailsAsync server, LoadThumbnailsAsyncClient client) : base(server, client)
            {
            }

            protected override void CallEndInvoke(LoadThumbnailsAsyncClient.LoadThumbnailsDelegate d, IAsyncResult iar, out bool output)
            {
                output = d.EndInvoke(iar);
            }
            protected virtual void OnLoadThumbnailsProgressChanged(object args)
            {
                if (this.LoadThumbnailsProgressChanged != null)
                {
                    // The sender is the owning client rather than the tracker, so subscribers see
                    // the object they subscribed on.
                    this.LoadThumbnailsProgressChanged(this.client, (ProgressChangedEventArgs<string>) args);
                }
            }

            #region ILoadThumbnailsAsyncCallback Members
            bool ILoadThumbnailsAsyncCallback.ReportLoadThumbnailProgress(string approximateResult, int percentage, object userState)
            {
                // Progress is posted rather than raised directly, so handlers run through the
                // tracker's posting mechanism instead of on the worker thread.
                base.PostProgress<string>(new SendOrPostCallback(OnLoadThumbnailsProgressChanged), percentage, approximateResult, userState);
                // The return value tells the worker whether the operation was cancelled, so the
                // worker polls for cancellation on each progress report.
                return base.IsOperationCancelled(userState);
            }
            #endregion
        }
        #region private properties
        /// <summary>
        /// delegate used to load thumbnails into a search response set
        /// </summary>
        /// <param name="dispatcher">used to dispatch calls to the UI thread</param>
        /// <param name="searchResponse">previously executed search response</param>
        /// <param name="userState">unique user state key</param>
        /// <param name="callback">allows for progress to be sent back to the UI thread</param>
        /// <returns>true if completed</returns>
        private delegate bool LoadThumbnailsDelegate(Dispatcher dispatcher, SearchResponse searchResponse, object userState, ILoadThumbnailsAsyncCallback callback);
        #endregion
        #region private variables
        private LoadThumbnailsTracker _loadthumbnailsTracker;
        #endregion
        #region events
        /// <summary>
        /// signifies the end of a thumbnail load
        /// </summary>
        public event AsyncCompletedEventHandler<bool> LoadThumbnailsCompleted
        {
            add
            {
                // Both events forward to the tracker, which exists once the constructor has run.
                _loadthumbnailsTracker.OperationCompleted += value;
            }
            remove
            {
                _loadthumbnailsTracker.OperationCompleted -= value;
            }
        }

        /// <summary>
        /// signifies progress has been made on a load thumbnails
        /// </summary>   
        public event ProgressChangedEventHandler<string> LoadThumbnailsProgressChanged
        {
            add
            {
                _loadthumbnailsTracker.LoadThumbnailsProgressChanged += value;
            }
            remove
            {
                _loadthumbnailsTracker.LoadThumbnailsProgressChanged -= value;
            }
        }
        #endregion events
        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="server">server object</param>
        public LoadThumbnailsAsyncClient(ILoadThumbnailsAsync server) : base(server)
        {
            // Must run before anyone subscribes, because the event accessors go straight to this
            // tracker.
            _loadthumbnailsTracker = new LoadThumbnailsTracker(Server, this);
        }

        /// <summary>
        /// synchronous version of loading thumbnails
        /// </summary>
        /// <param name="dispatcher">used to dispatch calls to the UI thread</param>
        /// <param name="searchResponse">previously executed search response</param>
        /// <param name="userState">unique user state key</param>
        /// <returns>true when finished successfully</returns>
        public bool LoadThumbnails(Dispatcher dispatcher, SearchResponse searchResponse, object userState)
        {
            // The operation is registered under userState so progress reports and cancellation can
            // find it during the call.
            _loadthumbnailsTracker.CreateOperation(userState);

            try
            {
                return Server.LoadThumbnails(dispatcher, searchResponse, userState, this._loadthumbnailsTracker);
            }
            finally
            {
                // Runs even when the server throws, so the user state is released and can be used
                // again.
                _loadthumbnailsTracker.CompleteOperation(userState);
            }
        }
        /// <summary>
        /// asynchronous version of loading thumbnails
        /// </summary>
        /// <param name="dispatcher">used to dispatch calls to the UI thread</param>
        /// <param name="searchResponse">previously executed search response</param>
        /// <param name="userState">unique user state key</param>
        public void LoadThumbnailsAsync(Dispatcher dispatcher, SearchResponse searchResponse, object userState)
        {
            _loadthumbnailsTracker.CreateOperation(userState);
            LoadThumbnailsDelegate d = new LoadThumbnailsDelegate(Server.LoadThumbnails);
            // userState is passed both to the server and as the async state, so
            // PostOperationCompleted can match the completion to its operation.
            d.BeginInvoke(dispatcher, searchResponse, userState, _loadthumbnailsTracker, new AsyncCallback(_loadthumbnailsTracker.PostOperationCompleted), userState);
        }
        /// <summary>
        /// cancels an operation to load thumbnails
        /// </summary>
        /// <param name="userState">unique user state key</param>
        public void LoadThumbnailsAsyncCancel(Object userState)
        {
            // Cancelling an unknown or already finished user state is treated as a caller error.
            if (!_loadthumbnailsTracker.TryCancelOperation(userState))
            {
                throw new System.ArgumentException();
            }
        }
    }
}
