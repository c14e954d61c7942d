/*
 * Abstract base for requests that fetch an online asset list. Subclasses supply the public
 * Submit(userState) and the internal Submit and SubmitAsync variants, which return a
 * ServerResponseDecoder or start the work. Results are announced through
 * OnlineAssetListRequestCompleted, raised by OnOnlineAssetListRequestCompleted.
 */
namespace Solmetix.Data.Model
{
    using System;

    using Solmetix.Data.Model.EventArguments;

    public abstract class RequestOnlineAssetList : IAsyncClient, IRequestOnlineAssetListAsync
    {
        #region Public Events

        public event EventHandler<OnlineAssetListRequestCompletedEventArgs> OnlineAssetListRequestCompleted;

        #endregion

        #region Public Properties

        /// <summary>
        /// Readable by anyone but assignable only from within this assembly.
        /// </summary>
        public Guid AsyncRequestId { get; internal set; }

        #endregion

        #region Public Methods and Operators

        public abstract Solmetix.Data.Online.ServerResponseDecoder Submit(object userState);

        #endregion

        #region Methods

        protected virtual void OnOnlineAssetListRequestCompleted(OnlineAssetListRequestCompletedEventArgs e)
        {
            // Reading the event into a local first means a subscriber removed on another thread
            // after the null check cannot cause a null invocation.
            var handler = this.OnlineAssetListRequestCompleted;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        /// <summary>
        /// Internal overload with no user state, alongside the public Submit(userState).
        /// </summary>
        internal abstract Solmetix.Data.Online.ServerResponseDecoder Submit();

        internal abstract void SubmitAsync();

        #endregion
    }
}
