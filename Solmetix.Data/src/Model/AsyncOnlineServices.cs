/*
 * Declares synchronous contracts for online work (searching, fetching the online asset list,
 * requesting assets, loading thumbnails and writing to the remote repository) and tags each with
 * AsyncGen attributes naming an async client class and a completed event. Operations that set a
 * callback interface take that callback plus an object userState marked as the task ID. Each
 * callback method takes a percentage and the same kind of userState, and its bool return is marked
 * as the cancel flag. Only the online asset list request has neither a callback nor a cancel
 * method.
 */
using Solmetix.Common.Data;
using Solmetix.Common.Utilities;
using Solmetix.Data.Model;
using Solmetix.PrintShop.Resources;
using System.Windows.Threading;

using AsyncGen;


namespace Solmetix.Data.Model
{
	/// <summary>
	/// Interface whose implementation supports search requests
	/// with supporting progress.
	/// </summary>
	[GenerateAsyncClientClass("SubmitSearchAsyncClient")]
	public interface ISubmitSearchAsync
	{
		/// <summary>
		/// The attribute arguments ask for a cancel method, a SearchCompleted event and progress
		/// through ISubmitSearchAsyncCallback, an instance of which Submit receives as its callback
		/// parameter.
		/// </summary>
		[GenerateAsyncOperation(
			GenerateCancelMethod = true,
			CompletedEventName = "SearchCompleted",
			CallbackInterface = typeof(ISubmitSearchAsyncCallback))]
		SearchResponse Submit(
			[TaskID]
			object userState,
			ISubmitSearchAsyncCallback callback);
	}

	public interface ISubmitSearchAsyncCallback
	{
		[GenerateProgressEvent("SearchProgressChanged")]
		[return: CancelFlag]
		bool ReportSearchProgress(string approximateResult,
			[ProgressPercentage] int percentage,
			[TaskID] object userState);
	}

	[GenerateAsyncClientClass("RequestOnlineAssetListAsyncClient")]
	public interface IRequestOnlineAssetListAsync
	{
		/// <summary>
		/// Names no callback interface and asks for no cancel method; its result type is the
		/// ServerResponseDecoder from the Online namespace.
		/// </summary>
		[GenerateAsyncOperation(
			GenerateCancelMethod = false,
			CompletedEventName = "OnlineAssetListRequestCompleted")]
		Solmetix.Data.Online.ServerResponseDecoder Submit(
			[TaskID]
			object userState);
	}

	/// <summary>
	/// Interface whose implementation supports requests for remote assets
	/// with supporting progress.
	/// </summary>
	[GenerateAsyncClientClass("SubmitAssetRequestAsyncClient")]
	public interface ISubmitAssetRequestAsync
	{
		[GenerateAsyncOperation(
			GenerateCancelMethod = true,
			CompletedEventName = "AssetRequestCompleted",
			CallbackInterface = typeof(ISubmitAssetRequestAsyncCallback))]
		AssetRequestResponse Submit(
			[TaskID]
			object userState,
			ISubmitAssetRequestAsyncCallback callback);
	}

	/// <summary>
	/// Callback interface for ISubmitAssetRequestAsync implementations
	/// </summary>
	public interface ISubmitAssetRequestAsyncCallback
	{
		[GenerateProgressEvent("AssetRequestProgressChanged")]
		[return: CancelFlag]
		bool ReportAssetRequestProgress(string approximateResult,
			[ProgressPercentage] int percentage,
			[TaskID] object userState);
	}

	[GenerateAsyncClientClass("LoadThumbnailsAsyncClient")]
	public interface ILoadThumbnailsAsync
	{
		/// <summary>
		/// Besides the task ID and callback, this operation takes a WPF Dispatcher and a
		/// SearchResponse, and returns a bool rather than a response object.
		/// </summary>
		[GenerateAsyncOperation(
			GenerateCancelMethod = true,
			CompletedEventName = "LoadThumbnailsCompleted",
			CallbackInterface = typeof(ILoadThumbnailsAsyncCallback))]
		bool LoadThumbnails(
            System.Windows.Threading.Dispatcher dispatcher,
            SearchResponse searchResponse,
            [TaskID]
			object userState,
			ILoadThumbnailsAsyncCallback callback);
	}

	public interface ILoadThumbnailsAsyncCallback
	{
		[GenerateProgressEvent("LoadThumbnailsProgressChanged")]
		[return: CancelFlag]
		bool ReportLoadThumbnailProgress(string approximateResult,
			[ProgressPercentage] int percentage,
			[TaskID] object userState);
	}

  /// <summary>
  /// Interface whose implementation supports writes to remote repository
  /// with supporting progress.
  /// </summary>
  [GenerateAsyncClientClass("WriteRequestAsyncClient")]
  public interface IWriteRequestAsync
  {
    [GenerateAsyncOperation(
        GenerateCancelMethod = true,
        CompletedEventName = "WriteRequestCompleted",
        CallbackInterface = typeof(IWriteRequestAsyncCallback))]
      WriteResponse Write(
        [TaskID]
        object userState,
        IWriteRequestAsyncCallback callback);
  }

  /// <summary>
  /// Callback interface for IWriteRequestAsync implementations
  /// </summary>
  public interface IWriteRequestAsyncCallback
  {
    /// <summary>
    /// Same name and signature as ISubmitAssetRequestAsyncCallback.ReportAssetRequestProgress, so a
    /// class implementing both callbacks satisfies both with one public method unless it implements
    /// them explicitly.
    /// </summary>
    [GenerateProgressEvent("WriteRequestProgressChanged")]
    [return: CancelFlag]
    bool ReportAssetRequestProgress(string approximateResult,
      [ProgressPercentage] int percentage,
      [TaskID] object userState);
  }
}
