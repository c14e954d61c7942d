using System;
using System.Collections.Generic;
using System.ComponentModel;
using AsyncGen;
using Solmetix.PrintShop.Resources;
using Solmetix.Data.Model.EventArguments;

namespace Solmetix.Data.Model
{
    /// <summary>
    ///  Create a class capable of submitting an asset request for a single asset
    ///  as a synchronous and asynchronous request via:
    ///  SubmitAsync() or Submit(userState, callback)
    /// </summary>
    public class SingleAssetResponseHandler : IAsyncClient, ISubmitAssetRequestAsync
    {
        #region events
        /// <summary>
        /// Signifies the end of an asynch request
        /// </summary>
        public event EventHandler<AssetListRequestCompletedEventArgs> AssetRequestCompleted;

        #endregion events
        #region private variables
        SearchResponseItem searchResponseItem = null;
        #endregion private variables

        #region constructors
        /// <summary>
        /// default constructor
        /// </summary>
        public SingleAssetResponseHandler()
        {
        }

        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="searchResponseItem">asset found during a search</param>
        /// <param name="assetType">requested asset type</param>
        public SingleAssetResponseHandler(SearchResponseItem searchResponseItem, EnumAssetType assetType)
        {
            this.searchResponseItem = searchResponseItem;

            Id = searchResponseItem.Id;
            AssetTypes = new List<EnumAssetType>();
            AssetTypes.Add(assetType);
        }
        #endregion constructors

        #region properties
        /// <summary>
        /// User state is the user assigned id for this call.
        /// Stored and updated whenever the object is created or
        /// used in a method call
        /// </summary>
        public object UserState { get; set; }

        /// <summary>
        /// Contains unique asset identification number
        /// </summary>
        public Guid Id { get; internal set; }

        /// <summary>
        /// List of asset types requested by a user
        /// </summary>
        public List<EnumAssetType> AssetTypes { get; set; }

        /// <summary>
        /// Request identification number for async request
        /// </summary>
        public Guid AsyncRequestId { get; internal set; }
        #endregion properties

        #region methods
        /// <summary>
        /// Runs the lookup synchronously on the calling thread; userState and callback are not
        /// used, so no progress is reported.
        /// </summary>
        AssetRequestResponse ISubmitAssetRequestAsync.Submit(object userState, ISubmitAssetRequestAsyncCallback callback)
        {
            AssetRequestResponse assets = new AssetRequestResponse()
            {
                Assets = this.GetAssets()
            };
            return assets;
        }

        /// <summary>
        /// Gets the requested asset, either from the online service or from the local database
        /// </summary>
        internal List<Asset> GetAssets()
        {
            List<Asset> assets = null;

            // Only the first requested asset type decides the lookup; any further entries in
            // AssetTypes are ignored. The list must hold at least one entry, which only the
            // two-argument constructor guarantees.
            switch (AssetTypes[0])
            {
                case EnumAssetType.VectorImage:
                case EnumAssetType.RasterImage:
                    // Images from the online repository are fetched remotely; every other
                    // repository is read from the local collection database named in the item's
                    // metadata.
                    if (SearchResponseItem.EnumSourceRepository.PrintShop_Online == searchResponseItem.SourceRepository)
                    {
                        assets = SearchService.GetSingleImage((ImageSearchResponseItem)searchResponseItem);
                    }
                    else
                    {
                        // The cast assumes any image result handed in is an
                        // ImageSearchResponseItem; another item type throws InvalidCastException
                        // here.
                        ImageSearchResponseItem item = (ImageSearchResponseItem)searchResponseItem;
                        assets = SearchService.GetLocalSingleImage(item.Metadata.Collection, Id, AssetTypes[0]);
                    }
                    break;
                default:
                    // Unsupported asset types yield an empty list rather than null, so callers can
                    // enumerate the result without a null check.
                    assets = new List<Asset>();
                    break;
            }
            return assets;
        }

        /// <summary>
        /// Raises the asset request completed event
        /// maps the raised event args in Solmetix.Data.Model.EventArguments
        /// </summary>
        /// <param name="e">Returns an AssetListRequestCompletedEventArgs</param>
        protected virtual void OnAssetRequestCompleted(AssetListRequestCompletedEventArgs e)
        {
            // Copying the delegate before the null check keeps a handler removed on another thread
            // from causing a null invocation.
            EventHandler<AssetListRequestCompletedEventArgs> handler = this.AssetRequestCompleted;
            if (handler != null)
            {
                handler(this, e);
            }
        }
        /// <summary>
        /// Called from SubmitAssetAsyncClient
        /// when progress has been made on the request
        /// </summary>
        private void submitAssetRequestAsyncClient_AssetRequestProgressChanged(object sender, AsyncGen.ProgressChangedEventArgs<string> args)
        {
            Guid taskId = (Guid)args.UserState;
        }
        /// <summary>
        /// Called from SubmitAssetAsyncClient
        /// raises the AssetRequestCompleted Event
        /// </summary>
        private void submitAssetRequestAsyncClient_AssetRequestCompleted(object sender, AsyncGen.AsyncCompletedEventArgs<AssetRequestResponse> args)
        {
            // UserState carries the Guid passed to SubmitAsync; a non-Guid state would throw on
            // this cast.
            Guid taskId = (Guid)args.UserState;
            // Completions from an earlier submission are dropped, because each SubmitAsync call
            // replaces AsyncRequestId.
            if (taskId == this.AsyncRequestId)
            {
                // Output throws after a failed or cancelled lookup, so that completes with a
                // response holding the failure and no assets.
                AssetListRequestCompletedEventArgs e = new AssetListRequestCompletedEventArgs((null == args.Error && !args.Cancelled) ? args.Output
                    : new AssetRequestResponse { Result = args.Cancelled ? ErrorCode.Cancel : ErrorCode.Internal_UnexpectedException });

                OnAssetRequestCompleted(e);
            }
        }
        /// <summary>
        /// Create an asynchronous request to get a list of assets
        /// setup and then submit the request using the SubmitAssetRequestAsyncClient
        /// </summary>
        internal void SubmitAsync()
        {
            // A new client is built per call, so handlers attached here stay attached for that
            // client's lifetime.
            SubmitAssetRequestAsyncClient submitAssetRequestAsyncClient = new SubmitAssetRequestAsyncClient(this);

            submitAssetRequestAsyncClient.AssetRequestCompleted += new AsyncCompletedEventHandler<AssetRequestResponse>(submitAssetRequestAsyncClient_AssetRequestCompleted);
            submitAssetRequestAsyncClient.AssetRequestProgressChanged += new ProgressChangedEventHandler<string>(submitAssetRequestAsyncClient_AssetRequestProgressChanged);
            // A fresh id per call lets the completion handler tell this submission apart from
            // older ones still in flight.
            AsyncRequestId = Guid.NewGuid();
            submitAssetRequestAsyncClient.SubmitAsync(AsyncRequestId);
        }
        #endregion methods
    }
}
