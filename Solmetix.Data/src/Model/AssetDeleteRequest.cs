using AsyncGen;
using Solmetix.PrintShop.Resources;

namespace Solmetix.Data.Model
{
    public class AssetDeleteRequest : WriteRequest
    {
        public System.Guid Id { get; set; }
        public object UserState { get; set; }

        void writeRequestAsyncClient_WriteRequestProgressChanged(object sender, ProgressChangedEventArgs<string> args)
        {
        }
        void writeRequestAsyncClient_WriteRequestCompleted(object sender, AsyncCompletedEventArgs<WriteResponse> args)
        {
            // A delete that failed, was cancelled or gave no output raises WriteCompleted with a
            // null response; Output is read only after a success, since it throws otherwise.
            if ((null == args.Error) && !args.Cancelled && (null != args.Output))
            {
                var result = args.Output;
                var eventArgs = new EventArguments.WriteCompletedEventArgs(result);
                OnWriteCompleted(eventArgs);
            }
            else
            {
                OnWriteCompleted(new EventArguments.WriteCompletedEventArgs(null));
            }
        }

        internal override void WriteAsync()
        {
            var client = new WriteRequestAsyncClient(this);
            client.WriteRequestCompleted += writeRequestAsyncClient_WriteRequestCompleted;
            client.WriteRequestProgressChanged += writeRequestAsyncClient_WriteRequestProgressChanged;
            // Every async call needs a user-state token, so a fresh Guid is supplied when the
            // caller gave none.
            if (UserState == null)
            {
                UserState = System.Guid.NewGuid();
            }
            client.WriteAsync(UserState);
        }

        public override WriteResponse Write(object userState, IWriteRequestAsyncCallback callback)
        {
            var res = new WriteResponse();
            var manager = Solmetix.Data.Model.WritingService.Writer;
            var session = DbFactory.UserData;

            // With no user-data session there is nothing to delete; report NonExistentDataBase.
            if (null == session)
            {
                res.Result = ErrorCode.NonExistentDataBase;
                return res;
            }

            // An asset whose kind can't be resolved stops here, before anything is deleted.
            var assetType = manager.getAssetType(session, Id);
            if (EnumAssetType.Invalid == assetType)
            {
                res.Result = ErrorCode.cUNKNOWN;
                return res;
            }
            var assetId = manager.getAssetId(session, Id);
            // Links and metadata are keyed by the numeric asset id, so they are removed before the
            // asset row. A failed step stops the delete, and its code is returned.
            res.Result = manager.RemoveAllLinksForAsset(session, (int)assetId, assetType);
            if (ErrorCode.Success != res.Result)
                return res;
            res.Result = manager.DeleteMetadata(session, (int)assetId, assetType);
            if (ErrorCode.Success != res.Result)
                return res;
            res.Result = manager.DeleteAsset(session, Id, assetType);
            if (ErrorCode.Success != res.Result)
                return res;
            res.Result = manager.DeleteExtendedAttributes(Id);
            return res;
        }
    }
}
