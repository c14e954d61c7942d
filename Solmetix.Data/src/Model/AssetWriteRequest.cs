/*
 * Persists assets and their metadata through WritingService, either synchronously or in the
 * background. Write performs the write on the calling thread and wraps the returned ErrorCode in a
 * WriteResponse. WriteAsync hands the request to a WriteRequestAsyncClient and starts it with a
 * task token. It then relays that client's completion through the base class's
 * WriteRequestCompleted event. Success forwards the client's WriteResponse, and any other outcome
 * forwards null, so subscribers must handle a null response.
 */
using System;
using Solmetix.Data.Model.EventArguments;
using Solmetix.PrintShop.Resources;

namespace Solmetix.Data.Model
{
    public abstract class WriteRequest : IWriteRequestAsync
    {
        /// <summary>
        /// Implementations return at once and report the outcome later through
        /// WriteRequestCompleted.
        /// </summary>
        internal abstract void WriteAsync();
        public abstract WriteResponse Write(Object userState, IWriteRequestAsyncCallback callback);

        public event EventHandler<WriteCompletedEventArgs> WriteRequestCompleted;
        
        protected virtual void OnWriteCompleted(WriteCompletedEventArgs e)
        {
            // Copying the delegate to a local first means an unsubscribe on another thread between
            // the null check and the call cannot leave a null handler to invoke.
            EventHandler<WriteCompletedEventArgs> handler = WriteRequestCompleted;
            if (handler != null)
                handler(this, e);
        }
    }

    /// <summary>
    /// Result carries the ErrorCode reported by WritingService.
    /// </summary>
    public class WriteResponse
    {
        public ErrorCode Result { get; set; }
    }

    /// <summary>
    /// Writes Item under Parent with no metadata attached.
    /// </summary>
    public class AssetWriteRequest : WriteRequest
    {
        internal Guid Parent { get; set; }
        public Asset Item { get; set; }
        public Object UserState { get; set; }
        internal bool Overwrite { get; set; }

        internal override void WriteAsync()
        {
            WriteRequestAsyncClient writeRequestAsyncClient = 
                new WriteRequestAsyncClient(this);

            // Both handlers are attached before the client is started, so a completion that
            // arrives quickly is not missed.
            writeRequestAsyncClient.WriteRequestCompleted += 
                new AsyncGen.AsyncCompletedEventHandler<WriteResponse>(
                    writeRequestAsyncClient_WriteRequestCompleted);

            writeRequestAsyncClient.WriteRequestProgressChanged +=
                new AsyncGen.ProgressChangedEventHandler<string>(writeRequestAsyncClient_WriteRequestProgressChanged);

            // A null UserState is replaced by a fresh Guid and kept on the request, so a later
            // WriteAsync on the same object reuses that token.
            if (UserState == null)
                UserState = Guid.NewGuid();
            
            writeRequestAsyncClient.WriteAsync(UserState);
        }

        /// <summary>
        /// Progress reports are accepted and discarded.
        /// </summary>
        private void writeRequestAsyncClient_WriteRequestProgressChanged(object sender, AsyncGen.ProgressChangedEventArgs<string> args)
        {
        }

        /// <summary>
        /// A write that failed, was cancelled or gave no Output still raises the event, with a null
        /// response. Output is read only after a success, since it throws otherwise.
        /// </summary>
        private void writeRequestAsyncClient_WriteRequestCompleted(object sender, AsyncGen.AsyncCompletedEventArgs<WriteResponse> args)
        {
            if (args.Error == null && !args.Cancelled && args.Output != null)
            {
                WriteResponse response = args.Output;
                WriteCompletedEventArgs writeArgs = new WriteCompletedEventArgs(response);
                OnWriteCompleted(writeArgs);
            }
            else
            {
                OnWriteCompleted(new WriteCompletedEventArgs(null));
            }
        }

        /// <summary>
        /// userState and callback are not used. PerformWrite gets Guid.Empty, Parent, Item, null
        /// metadata and a final flag fixed to true. The ErrorCode it returns becomes Result.
        /// </summary>
        public override WriteResponse Write(object userState, IWriteRequestAsyncCallback callback)
        {
            WriteResponse response = new WriteResponse();
            WritingService writingService = WritingService.Writer;

            response.Result = writingService.PerformWrite(DbFactory.UserData,
                                                          Guid.Empty, Parent, Item, null, true);
            return response;
        }
    }

    /// <summary>
    /// Like AssetWriteRequest, but it also writes Meta and passes Overwrite through to the write.
    /// </summary>
    public class AssetMetadataWriteRequest : WriteRequest
    {
        internal Guid Parent { get; set; }
        public Asset Item { get; set; }
        public Object UserState { get; set; }
        public Metadata Meta { get; set; }
        internal bool Overwrite { get; set; }

        internal override void WriteAsync()
        {
            WriteRequestAsyncClient writeRequestAsyncClient =
                new WriteRequestAsyncClient(this);

            writeRequestAsyncClient.WriteRequestCompleted +=
                new AsyncGen.AsyncCompletedEventHandler<WriteResponse>(
                    writeRequestAsyncClient_WriteRequestCompleted);

            writeRequestAsyncClient.WriteRequestProgressChanged +=
                new AsyncGen.ProgressChangedEventHandler<string>(writeRequestAsyncClient_WriteRequestProgressChanged);

            if (UserState == null)
                UserState = Guid.NewGuid();

            writeRequestAsyncClient.WriteAsync(UserState);
        }

        private void writeRequestAsyncClient_WriteRequestProgressChanged(object sender, AsyncGen.ProgressChangedEventArgs<string> args)
        {
        }

        private void writeRequestAsyncClient_WriteRequestCompleted(object sender, AsyncGen.AsyncCompletedEventArgs<WriteResponse> args)
        {
            if (args.Error == null && !args.Cancelled && args.Output != null)
            {
                WriteResponse response = args.Output;
                WriteCompletedEventArgs writeArgs = new WriteCompletedEventArgs(response);
                OnWriteCompleted(writeArgs);
            }
            else
            {
                OnWriteCompleted(new WriteCompletedEventArgs(null));
            }
        }

        /// <summary>
        /// userState and callback are not used. PerformWrite receives Item, Meta and Overwrite
        /// under Parent, and its ErrorCode becomes Result.
        /// </summary>
        public override WriteResponse Write(object userState, IWriteRequestAsyncCallback callback)
        {
            WriteResponse response = new WriteResponse();
            WritingService writingService = WritingService.Writer;

            response.Result = writingService.PerformWrite(DbFactory.UserData,
                                                          Guid.Empty, Parent, Item, Meta, Overwrite);
            return response;
        }
    }

    /// <summary>
    /// Updates the metadata of an asset that already exists, identified by AssetId.
    /// </summary>
    public class MetadataWriteRequest : WriteRequest
    {
        public Object UserState { get; set; }

        public Guid AssetId { get; set; }

        public Metadata Meta { get; set; }

        internal bool Overwrite { get; set; }

        internal override void WriteAsync()
        {
            WriteRequestAsyncClient writeRequestAsyncClient = 
                new WriteRequestAsyncClient(this);

            writeRequestAsyncClient.WriteRequestCompleted +=
                new AsyncGen.AsyncCompletedEventHandler<WriteResponse>(
                    writeRequestAsyncClient_WriteRequestCompleted);

            writeRequestAsyncClient.WriteRequestProgressChanged +=
                new AsyncGen.ProgressChangedEventHandler<string>(writeRequestAsyncClient_WriteRequestProgressChanged);

            // Each call gets a new Guid as its task token. UserState is not passed to the client.
            Guid taskId = Guid.NewGuid();
            
            writeRequestAsyncClient.WriteAsync(taskId);
        }

        private void writeRequestAsyncClient_WriteRequestProgressChanged(object sender, AsyncGen.ProgressChangedEventArgs<string> args)
        {
        }

        private void writeRequestAsyncClient_WriteRequestCompleted(object sender, AsyncGen.AsyncCompletedEventArgs<WriteResponse> args)
        {
            if (args.Error == null && !args.Cancelled && args.Output != null)
            {
                WriteResponse response = args.Output;
                WriteCompletedEventArgs writeArgs = new WriteCompletedEventArgs(response);
                OnWriteCompleted(writeArgs);
            }
            else
            {
                OnWriteCompleted(new WriteCompletedEventArgs(null));
            }
        }


        /// <summary>
        /// Looks up the stored asset type first. Raster images, vector images and project
        /// references get the full metadata write. Every other type only has its favorite flag
        /// updated.
        /// </summary>
        public override WriteResponse Write(object userState, IWriteRequestAsyncCallback callback)
        {
            WriteResponse response = new WriteResponse();
            WritingService writingService = WritingService.Writer;

            Database db = DbFactory.UserData;
            EnumAssetType assetType = SearchService.getAssetType(db, AssetId);
            long start;
            long end;

            switch (assetType)
            {
                case EnumAssetType.RasterImage:
                case EnumAssetType.VectorImage:
                case EnumAssetType.ProjectReference:
                    DateTime rightnow = DateTime.UtcNow;


                    start = rightnow.Ticks;

                    response.Result = 0;
                    
                    // The friendly name is set only when Meta carries one. Its result is then
                    // replaced by WriteMetadata's on the next statement, so Result reflects only
                    // WriteMetadata.
                    if (Meta != null && Meta.FriendlyName != null)
                        response.Result = writingService.SetFriendlyName(AssetId, Meta.FriendlyName);

                    response.Result = writingService.WriteMetadata(db,
                                                                  AssetId, Meta, Overwrite);


                    end = DateTime.UtcNow.Ticks;
                    break;

                default:
                    // This branch reads Meta.Favorite without a null check, so Meta must be set
                    // for asset types outside the three listed.
                    response.Result = WritingService.SetFavorite(AssetId, Meta.Favorite);
                    break;
            }
            return response;
        }
    }
}
