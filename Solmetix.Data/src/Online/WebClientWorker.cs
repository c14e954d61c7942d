/*
 * Downloads a URI, either blocking or in the background, and delivers the body as a temporary file
 * or as a byte array. Both paths stream the response through an IGetData buffer: CreateStream on
 * the first chunk, then CommitData on success or OperationFailed on error. In the background path,
 * OnDownloadCompleted then raises the matching completion event. Each background download is an
 * AsyncHelper that chains BeginGetResponse and BeginRead callbacks. The worker keeps live helpers
 * in a locked list so CancelAsync can reach them, and progress and completion events are raised on
 * the callback threads.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Net;
using System.Net.NetworkInformation;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using Solmetix.Data.Model;

namespace Solmetix.Data.Online
{
	#region WebClientWorker 

	public class WebClientWorker
	{
		#region Members

		/// <summary>
		/// Live background downloads. The list is guarded by locking the list itself, here and in
		/// Remove and CancelAsync.
		/// </summary>
		private List<AsyncHelper> asyncHelpers = new List<AsyncHelper>();

		#endregion

		#region Custom events

		public event DownloadProgressChangedEventHandler DownloadProgressChanged;
		public event DownloadDataCompletedEventHandler DownloadDataCompleted;
		public event DownloadFileCompletedEventHandler DownloadFileCompleted;

		#endregion

		private void OnDownloadProgressChanged(DownloadProgressChangedEventArgs e)
		{
			if (this.DownloadProgressChanged != null) this.DownloadProgressChanged(this, e);
		}

		private void OnDownloadDataCompleted(DownloadDataCompletedEventArgs e)
		{
			if (this.DownloadDataCompleted != null) this.DownloadDataCompleted(this, e);
		}

		private void OnDownloadFileCompleted(DownloadFileCompletedEventArgs e)
		{
			if (this.DownloadFileCompleted != null) this.DownloadFileCompleted(this, e);
		}

		/// <summary>
		/// Drops all subscribers, so downloads still running finish without raising events; it
		/// doesn't stop those downloads.
		/// </summary>
		public void Dispose()
		{
			this.DownloadProgressChanged = null;
			this.DownloadDataCompleted = null;
			this.DownloadFileCompleted = null;
		}

		#region public string DownloadFile(Uri uri, out string contentType)

		/// <summary>
		/// Blocks until the whole body is on disk. An empty body returns null with a null
		/// contentType, because no stream or temp file is created then.
		/// </summary>
		public string DownloadFile(Uri uri, out string contentType)
		{
			var buffer = new GetDataFileBuffer();

			this.Download(uri, buffer);
			contentType = buffer.ContentType;
			return buffer.FilePath;
		}

		#endregion

		#region public byte[] DownloadData(Uri uri, out string contentType)

		/// <summary>
		/// Blocks until done. An empty body gives null, not an empty array, because no stream was
		/// created for CommitData to copy.
		/// </summary>
		public byte[] DownloadData(Uri uri, out string contentType)
		{
			var buffer = new GetDataMemoryBuffer();

			this.Download(uri, buffer);
			contentType = buffer.ContentType;
			return buffer.Data;
		}

		#endregion

		#region private void Download(Uri uri, IGetData getData)

		/// <summary>
		/// Errors while reading call OperationFailed and are then rethrown. An error from
		/// GetResponse itself propagates without calling OperationFailed.
		/// </summary>
		private void Download(Uri uri, IGetData getData)
		{
			var webRequest = DataModelSupport.CreateWebRequest(uri);

			using (var webResponse = webRequest.GetResponse())
			using (var responseStream = webResponse.GetResponseStream())
			{
				long length = webResponse.ContentLength;

				var contentLength = 0;

				// The chunk size is the content length capped at 64 KB, and an unknown length (-1)
				// also gets 65536. For example, 1000 gives a 1000-byte buffer and 200000 gives
				// 65536. A length of 0 gives an empty buffer, so the loop ends at once.
				if (length == -1 || length > 65536L)
					contentLength = 65536;
				else
					contentLength = (int)length;

				Stream outputStream = null;

				try
				{
					var buffer = new byte[contentLength];

					int received;

					while ((received = responseStream.Read(buffer, 0, buffer.Length)) != 0)
					{
						// The output stream is created on the first non-empty read and is sized to
						// the chunk, not the whole body.
						if (outputStream == null)
							outputStream = getData.CreateStream(contentLength, webResponse.ContentType);

						outputStream.Write(buffer, 0, received);
					}

					getData.CommitData();
				}
				catch
				{
					getData.OperationFailed();
					throw;
				}
			}
		}

		#endregion

		#region public void DownloadFileAsync(Uri uri, object userToken)

		/// <summary>
		/// Downloads the specified resource to a local file, without blocking the calling thread.
		/// </summary>
		/// <param name="uri">The URL of the resource to download.</param>
		/// <param name="userToken">A user-defined object that is passed to the method invoked when the asynchronous
		/// operation completes.</param>
		public void DownloadFileAsync(Uri uri, object userToken)
		{
			this.DownloadAsync(uri, new GetDataFileBuffer(), userToken);
		}

		#endregion

		#region public void DownloadDataAsync(Uri uri, object userToken)

		/// <summary>
		/// Downloads the specified resource as a byte array, without blocking the calling thread.
		/// </summary>
		/// <param name="uri">The URI from which to download data.</param>
		/// <param name="userToken">A user-defined object that is passed to the method invoked when the asynchronous
		/// operation completes.</param>
		public void DownloadDataAsync(Uri uri, object userToken)
		{
			this.DownloadAsync(uri, new GetDataMemoryBuffer(), userToken);
		}

		#endregion

		#region private void DownloadAsync(Uri uri, IGetData getData, object userToken)

		/// <summary>
		/// Construction starts the request at once. The helper is kept in the list only so
		/// CancelAsync can reach it; it removes itself when it ends.
		/// </summary>
		private void DownloadAsync(Uri uri, IGetData getData, object userToken)
		{
			// The helper starts its request in the constructor, and its callback may end it before
			// Add is reached. End's Remove takes this same lock. On the constructing thread,
			// Remove runs first and IsEnded keeps the finished helper out of the list. On another
			// thread, Remove waits until the helper has been added.
			lock (this.asyncHelpers)
			{
				var helper = new AsyncHelper(this, getData, uri, userToken);
				if (!helper.IsEnded) this.asyncHelpers.Add(helper);
			}
		}

		#endregion

		#region private void Remove(AsyncHelper helper)

		private void Remove(AsyncHelper helper)
		{
			// Removing a helper that CancelAsync has already cleared does nothing.
			lock (this.asyncHelpers) { this.asyncHelpers.Remove(helper); }
		}

		#endregion

		#region public void CancelAsync()

		/// <summary>
		/// Cancels a pending asynchronous operation to download data from a resource identified by a URI.
		/// </summary>
		public void CancelAsync()
		{
			AsyncHelper[] helpers = null;

			// Takes a snapshot and empties the list under the lock, then cancels outside it, so
			// helpers ending at the same time can still take the lock in Remove.
			lock (this.asyncHelpers)
			{
				if (this.asyncHelpers.Count != 0)
				{
					helpers = new AsyncHelper[this.asyncHelpers.Count];
					this.asyncHelpers.CopyTo(helpers);
					this.asyncHelpers.Clear();
				}
			}

			if (helpers != null)
			{
				foreach (AsyncHelper helper in helpers)
				{
					// Unless the helper had already completed, its pending callback then sees
					// isCanceled or a failed call, releases the buffer through OperationFailed,
					// and raises completion with canceled set.
					helper.Cancel();
				}
			}
		}

		#endregion


		#region private class GetDataFileBuffer : IGetData

		/// <summary>
		/// Writes the body to a new temp file, whose path is also added to the application's
		/// TempFileNames resource list.
		/// </summary>
		private class GetDataFileBuffer : IGetData
		{
			private string contentType;
			private string filePath;
			private FileStream stream;

			#region public string FilePath { get; }

			public string FilePath { get { return this.filePath; } }

			#endregion

			#region public string ContentType { get; }

			public string ContentType { get { return this.contentType; } }

			#endregion

			#region public Stream CreateStream(int contentLength, string contentType)

			public Stream CreateStream(int contentLength, string contentType)
			{
				this.contentType = contentType;
				// The list is created when the resource is missing or isn't a List<string>, and is
				// then stored back, so each download's path is recorded there.
				var tmpFilesVal = Application.Current.Resources["TempFileNames"] as List<string>;
				if (tmpFilesVal == null)
				{
					tmpFilesVal = new List<string>();
				}
				filePath = Path.GetTempFileName();
				tmpFilesVal.Add(filePath);
				Application.Current.Resources["TempFileNames"] = tmpFilesVal;
				// GetTempFileName has already created an empty file, so the file is opened rather
				// than created.
				this.stream = new FileStream(this.filePath, FileMode.Open, FileAccess.Write);
				return this.stream;
			}

			#endregion

			#region public void CommitData()

			public void CommitData()
			{
				if (this.stream != null)
				{
					this.stream.Close();
					this.stream.Dispose();
					this.stream = null;
				}
			}

			#endregion

			#region public void OperationFailed()

			/// <summary>
			/// Deletes the partial temp file and clears filePath, so a failed download reports a
			/// null FilePath.
			/// </summary>
			public void OperationFailed()
			{
				if (this.stream != null)
				{
					this.stream.Close();
					this.stream.Dispose();
					this.stream = null;
				}

				if (this.filePath != null)
				{
					if (File.Exists(this.filePath))
					{
						File.Delete(this.filePath);
					}
					this.filePath = null;
				}
			}

			#endregion

			#region public void OnDownloadCompleted(WebClientWorker worker, Exception exception, bool canceled, object userToken)

			public void OnDownloadCompleted(WebClientWorker worker, Exception exception, bool canceled, object userToken)
			{
				worker.OnDownloadFileCompleted
					(new DownloadFileCompletedEventArgs(this.filePath, this.contentType, exception, canceled, userToken));
			}

			#endregion
		}
		#endregion

		#region private class GetDataMemoryBuffer : IGetData

		/// <summary>
		/// Collects the body in a MemoryStream and exposes it as an array once CommitData has run.
		/// </summary>
		private class GetDataMemoryBuffer : IGetData
		{
			private string contentType;
			private byte[] data;
			private MemoryStream stream;

			#region public byte[] Data { get; }

			public byte[] Data { get { return this.data; } }

			#endregion

			#region public string ContentType { get; }

			public string ContentType { get { return this.contentType; } }

			#endregion

			#region public Stream CreateStream(int contentLength, string contentType)

			public Stream CreateStream(int contentLength, string contentType)
			{
				this.contentType = contentType;
				// The capacity is only the chunk size; the stream grows as more chunks arrive.
				this.stream = new MemoryStream(contentLength);
				return this.stream;
			}

			#endregion

			#region public void CommitData()

			public void CommitData()
			{
				if (this.stream != null)
				{
					// In the background path, Close has already closed this stream before
					// CommitData runs; MemoryStream.ToArray still returns the contents of a closed
					// stream.
					this.data = this.stream.ToArray();

					this.stream.Close();
					this.stream.Dispose();
					this.stream = null;
				}
			}

			#endregion

			#region public void OperationFailed()

			public void OperationFailed()
			{
				// Clears data, so a failed or canceled download reports a null result.
				this.data = null;

				if (this.stream != null)
				{
					this.stream.Close();
					this.stream.Dispose();
					this.stream = null;
				}
			}

			#endregion

			#region public void OnDownloadCompleted(WebClientWorker worker, Exception exception, bool canceled, object userToken)

			public void OnDownloadCompleted(WebClientWorker worker, Exception exception, bool canceled, object userToken)
			{
				worker.OnDownloadDataCompleted
					(new DownloadDataCompletedEventArgs(this.data, this.contentType, exception, canceled, userToken));
			}

			#endregion
		}

		#endregion

		#region private class AsyncHelper

		/// <summary>
		/// One background download, driven by callbacks. The response callback sizes the buffer and
		/// starts the first read. Each read callback writes a chunk and starts the next read, and a
		/// zero-byte read finishes the download. Success and failure both finish through End.
		/// </summary>
		private class AsyncHelper
		{
			private object userToken;
			private WebClientWorker worker;
			private IGetData getData;
			/// <summary>
			/// contentLength stays -1 when the server sends no length; received counts the bytes
			/// written so far.
			/// </summary>
			private long contentLength = -1, received;

			private bool isCompleted;
			private bool isCanceled;
			/// <summary>
			/// Volatile because DownloadAsync reads it on the caller's thread while callbacks set
			/// it on others.
			/// </summary>
			private volatile bool isEnded;
			/// <summary>
			/// Guards isCanceled and isCompleted between Cancel and the final read, so only one of
			/// the two can take effect.
			/// </summary>
			private object syncObject = new object();

			private WebRequest request;
			private WebResponse response;
			private Stream responseStream, outputStream;
			private byte[] buffer;
			private Exception innerException;

			#region public AsyncHelper(WebClientWorker worker, IGetData getData, Uri uri, object userToken)

			public AsyncHelper(WebClientWorker worker, IGetData getData, Uri uri, object userToken)
			{
				this.worker = worker;
				this.getData = getData;
				this.userToken = userToken;
				this.request = DataModelSupport.CreateWebRequest(uri);
				this.request.BeginGetResponse(this.GetResponseCallback, null);
			}

			#endregion

			public bool IsEnded { get { return this.isEnded; } }

			/// <summary>
			/// Sets isEnded before removing itself, so a DownloadAsync still holding the list lock
			/// sees that the helper has ended. It then raises the completion event through the
			/// buffer, with any recorded exception and the canceled flag.
			/// </summary>
			private void End()
			{
				this.isEnded = true;
				this.worker.Remove(this);
				this.getData.OnDownloadCompleted(this.worker, this.innerException, this.isCanceled, this.userToken);
			}

			#region private void GetResponseCallback(IAsyncResult result)

			private void GetResponseCallback(IAsyncResult result)
			{
				try
				{
					this.response = this.request.EndGetResponse(result);

					// Cancel may have run while the response was pending. Throwing here routes to
					// the catch, which releases everything and ends the helper as canceled.
					if (this.isCanceled) throw new OperationCanceledException();

					this.contentLength = this.response.ContentLength;
					this.received = 0;
					this.responseStream = this.response.GetResponseStream();

					int contentLength = 0;

					if (this.contentLength == -1 || this.contentLength > 65536L)
						contentLength = 65536;
					else
						contentLength = (int)this.contentLength;

					this.buffer = new byte[contentLength];

					// The first progress report is 0 percent, with TotalBytesToReceive -1 when the
					// length is unknown.
					this.worker.OnDownloadProgressChanged
						(new DownloadProgressChangedEventArgs(0, this.userToken, 0L, this.contentLength));

					if (this.isCanceled) throw new OperationCanceledException();

					this.responseStream.BeginRead(this.buffer, 0, this.buffer.Length, this.ReadCallback, null);
				}
				catch (Exception ex)
				{
					this.getData.OperationFailed();
					this.Close();
					this.innerException = ex;
					this.End();
				}
			}

			#endregion

			#region private void ReadCallback(IAsyncResult result)

			private void ReadCallback(IAsyncResult result)
			{
				try
				{
					int size = this.responseStream.EndRead(result);

					if (this.isCanceled) throw new OperationCanceledException();

					if (size != 0)
					{
						if (this.outputStream == null)
							this.outputStream = this.getData.CreateStream(this.buffer.Length, this.response.ContentType);

						this.outputStream.Write(this.buffer, 0, size);

						this.received += size;

						// Percent is 0 when the length is unknown and 100 for a zero length.
						// Otherwise it is computed in long arithmetic; for example, 30000 of
						// 120000 bytes gives 25.
						int percent = this.contentLength < 0
										? 0
										: this.contentLength == 0
											  ? 100
											  : (int)((this.received * 100) / this.contentLength);

						this.worker.OnDownloadProgressChanged
							(new DownloadProgressChangedEventArgs(percent, this.userToken, this.received, this.contentLength));

						if (this.isCanceled) throw new OperationCanceledException();

						// Each callback starts the next read, so only one read is pending at a
						// time and the single buffer can be reused.
						this.responseStream.BeginRead(this.buffer, 0, this.buffer.Length, this.ReadCallback, null);
					}
					else
					{
						// Dispose BEFORE checking isCompleted.
						lock (this.syncObject)
						{
							// Runs under syncObject. A concurrent Cancel either sees isCompleted
							// and leaves the flags alone, or has already set isCanceled, which
							// makes isCompleted false here.
							this.Close();
							this.isCompleted = !isCanceled;
						}

						if (this.isCompleted == false)
							throw new OperationCanceledException();

						// The final report uses the received count as the total, so it shows 100
						// percent even when the length was unknown.
						this.worker.OnDownloadProgressChanged
							(new DownloadProgressChangedEventArgs(100, this.userToken, this.received, this.received));

						this.getData.CommitData();
						this.End();
					}
				}
				catch (Exception ex)
				{
					this.getData.OperationFailed();
					this.Close();
					this.innerException = ex;
					this.End();
				}
			}

			#endregion

			#region public void Cancel()

			/// <summary>
			/// Marks the download canceled and aborts the request, unless it has already finished
			/// or been canceled. Exceptions from this are swallowed, except out-of-memory, stack
			/// overflow and thread abort. Close always runs, even after completion.
			/// </summary>
			public void Cancel()
			{
				lock (this.syncObject)
				{
					try
					{
						if (!this.isCanceled && !isCompleted)
						{
							this.isCanceled = true;

							if (this.request != null)
							{
								this.request.Abort();
							}
						}
					}
					catch (Exception ex)
					{
						if (ex is OutOfMemoryException || ex is StackOverflowException || ex is ThreadAbortException)
							throw;
					}
					finally
					{
						this.Close();
					}
				}
			}

			#endregion


			#region private void Close()

			/// <summary>
			/// Each resource is nulled after closing, so repeated calls from Cancel and the
			/// callbacks do nothing.
			/// </summary>
			private void Close()
			{
				if (this.responseStream != null) { this.responseStream.Close(); this.responseStream.Dispose(); this.responseStream = null; }

				if (this.response != null) { this.response.Close(); this.response = null; }

				if (this.outputStream != null) { this.outputStream.Close(); this.outputStream.Dispose(); this.outputStream = null; }
			}

			#endregion
		}

		#endregion

		#region private interface IGetData

		/// <summary>
		/// The buffer contract for both paths: CreateStream at most once, on the first chunk; then
		/// CommitData or OperationFailed; then, in the background path, OnDownloadCompleted raises
		/// the typed event.
		/// </summary>
		private interface IGetData
		{
			string ContentType { get; }
			Stream CreateStream(int contentLength, string contentType);
			void CommitData();
			void OperationFailed();
			void OnDownloadCompleted(WebClientWorker worker, Exception exception, bool canceled, object userToken);
		}
		#endregion
	}
	#endregion


	#region DownloadProgressChangedEventArgs : ProgressChangedEventArgs

	/// <summary>
	/// Progress data with raw byte counts. TotalBytesToReceive is -1 while the length is unknown
	/// and equals BytesReceived in the final report.
	/// </summary>
	public class DownloadProgressChangedEventArgs : ProgressChangedEventArgs
	{
		private long bytesReceived, totalBytesToReceive;

		#region internal DownloadProgressChangedEventArgs(int progressPercentage, object userToken, long bytesReceived, long totalBytesToReceive)

		internal DownloadProgressChangedEventArgs
			(int progressPercentage, object userToken, long bytesReceived, long totalBytesToReceive)
			: base(progressPercentage, userToken)
		{
			this.bytesReceived = bytesReceived;
			this.totalBytesToReceive = totalBytesToReceive;
		}

		#endregion

		#region public long BytesReceived { get; }

		public long BytesReceived { get { return this.bytesReceived; } }

		#endregion

		#region public long TotalBytesToReceive { get; }

		public long TotalBytesToReceive { get { return this.totalBytesToReceive; } }

		#endregion
	}

	#endregion

	#region DownloadCompletedEventArgs : AsyncCompletedEventArgs

	/// <summary>
	/// Adds the response content type to the standard completion data; the content type is null
	/// when no body bytes were received.
	/// </summary>
	public class DownloadCompletedEventArgs : AsyncCompletedEventArgs
	{
		private string contentType;

		#region protected DownloadCompletedEventArgs(string contentType, Exception exception, bool cancelled, object userToken)

		protected DownloadCompletedEventArgs(string contentType, Exception exception, bool cancelled, object userToken)
			: base(exception, cancelled, userToken)
		{
			this.contentType = contentType;
		}

		#endregion

		#region public string ContentType { get; }

		public string ContentType { get { return this.contentType; } }

		#endregion
	}

	#endregion

	#region DownloadDataCompletedEventArgs : DownloadCompletedEventArgs

	public class DownloadDataCompletedEventArgs : DownloadCompletedEventArgs
	{
		private byte[] result;

		#region internal DownloadDataCompletedEventArgs(byte[] result, string contentType, Exception exception, bool cancelled, object userToken)

		internal DownloadDataCompletedEventArgs
			(byte[] result, string contentType, Exception exception, bool cancelled, object userToken)
			: base(contentType, exception, cancelled, userToken)
		{
			this.result = result;
		}

		#endregion

		#region public byte[] Result { get; }

		/// <summary>
		/// Reading Result first calls RaiseExceptionIfNecessary, which throws for a download that
		/// failed or was canceled.
		/// </summary>
		public byte[] Result { get { RaiseExceptionIfNecessary(); return this.result; } }

		#endregion
	}

	#endregion

	#region DownloadFileCompletedEventArgs : DownloadCompletedEventArgs

	public class DownloadFileCompletedEventArgs : DownloadCompletedEventArgs
	{
		private string filePath;

		#region internal DownloadFileCompletedEventArgs(string filePath, string contentType, Exception exception, bool cancelled, object userToken)

		internal DownloadFileCompletedEventArgs
			(string filePath, string contentType, Exception exception, bool cancelled, object userToken) :
			base(contentType, exception, cancelled, userToken)
		{
			this.filePath = filePath;
		}

		#endregion

		#region public string FilePath { get; }

		/// <summary>
		/// The same check as Result applies: reading FilePath throws for a failed or canceled
		/// download.
		/// </summary>
		public string FilePath { get { RaiseExceptionIfNecessary(); return this.filePath; } }

		#endregion
	}

	#endregion
}
