/*
 * Keeps one process-wide session with the online art server and sends every art, project,
 * collection and category request through it. The lazily built singleton establishes the session
 * on first use; each public request first calls ValidateSession, stamps the current time into
 * ApplicationTicks, encodes its parameters with the session key and turns the reply into a
 * decoder. A reply reporting an invalid, expired or conflicting session throws the singleton away,
 * builds a new session and repeats the request once. The nested DownloadFileWorker fetches images
 * and project files, synchronously or through WebClientWorker events, using the same session
 * checks and single-retry rule.
 */
using System;
using System.Net;
using System.Text;
using System.IO;
using System.Collections.Generic;
using System.Windows;
using Solmetix.Data.Model;

namespace Solmetix.Data.Online
{
	#region SessionManager Class

	/// <summary>
	/// Acts as the request, session-info and response object in one: the encoders receive the
	/// instance itself, and establish-session replies are copied back into its properties.
	/// </summary>
	public class SessionManager : IEstablishSessionRequest, IServerSessionInfo, IServerResponse
    {
        /// <summary>
        /// Only ever read or replaced while holding _lockObject; ResetSession sets it to null so
        /// the next Instance access builds a fresh manager.
        /// </summary>
        private static SessionManager _sessionManager;
        private static object _lockObject = new object();

        /// <summary>
        /// Starts at 30 seconds in ticks (30 × 10,000,000 = 300,000,000) and is replaced after each
        /// establish-session reply by the server tick value minus the local tick value taken just
        /// before that request.
        /// </summary>
        public long	SessionExpirationThreshold = 30 * TimeSpan.TicksPerSecond;

        private SessionManager()
        {
            // Joins product line, version and title with "@@", replacing each "3.0" in the version
            // and title with "2.0" first; this string is set once per instance and is not changed
            // elsewhere in this class.
            AuthorizationData = string.Format("{0}@@{1}@@{2}",
                Solmetix.PrintShop.SKUs.SKU.SProductLine,
                Solmetix.PrintShop.SKUs.SKU.SProductVersion.Replace("3.0", "2.0"),
                Solmetix.PrintShop.SKUs.SKU.SProductTitle_FS.Replace("3.0", "2.0"));
        }

        private void CopyResults(IServerResponse results)
        {
            Status = results.Status;
            StatusMessage = results.StatusMessage;
        }

        /// <summary>
        /// Copies an establish-session reply into this instance; it must run while ApplicationTicks
        /// still holds the time stamped at the start of EstablishSession.
        /// </summary>
        private void CopyResults(IEstablishSessionResponse results)
        {
            CopyResults((IServerResponse)results);
            // Order matters: the threshold is computed before ApplicationTicks is overwritten.
            // Example: local start T, server ticks T + 600,000,000 gives a threshold of
            // 600,000,000 ticks (60 seconds), and ApplicationTicks becomes T + 600,000,000.
            SessionExpirationThreshold = results.ApplicationTicks - this.ApplicationTicks;
            ApplicationTicks = results.ApplicationTicks;
            ClientId = results.ClientId;
            EncryptionKeyId = results.EncryptionKeyId;
            SessionId = results.SessionId;

            // Only an exactly empty string keeps the current key; any other value, null included,
            // replaces it.
            if (results.EncryptionKey != string.Empty)
                EncryptionKey = results.EncryptionKey;
        }

        private void CopyResults(ISearchForArtResponse results)
        {
            // Copies only Status and StatusMessage; casting through object moves the type check to
            // run time, so an argument that does not implement IServerResponse throws
            // InvalidCastException.
            CopyResults((IServerResponse)(object)results);
        }

		/// <summary>
		/// Lazily creates the singleton and establishes its session in the same locked step, so the
		/// first caller waits for the network round trip and other threads block on the lock until
		/// it completes.
		/// </summary>
		internal static SessionManager Instance
		{
			get
            {
                lock (_lockObject)
                {
                    if (_sessionManager == null)
                    {
                        _sessionManager = new SessionManager();
                        // EstablishSession logs and swallows its own exceptions, so a failed
                        // attempt still stores an instance here; later calls return it without
                        // retrying, and ValidateSession is what detects and repairs that state.
                        _sessionManager.EstablishSession();
                    }

                    return _sessionManager;
                }
			}
		}

        //
        // session info - IServerSessionInfo
        //
        /// <summary>
        /// SVN Client ID
        /// </summary>
        public Guid ClientId { get; internal set; }
        /// <summary>
        /// current session Id
        /// </summary>
        public Guid SessionId { get; internal set; }
        /// <summary>
        /// encryption key ID
        /// </summary>
        public long EncryptionKeyId { get; internal set; }
        /// <summary>
        /// client's ticks count
        /// </summary>
        public long ApplicationTicks { get; internal set; }
        /// <summary>
        /// current encryption key
        /// </summary>
        public string EncryptionKey { get; internal set; }

        /// <summary>
        /// authorization data
        /// </summary>
        public string AuthorizationData { get; internal set; }

        //
        // response - IServerResponse
        //
        /// <summary>
        /// status - see ServerResponseStatus
        /// </summary>
        public ServerResponseStatus Status { get; internal set; }
        /// <summary>
        /// message of the server response
        /// </summary>
        public string StatusMessage { get; internal set; }
        /// <summary>
        /// server's ticks count
        /// </summary>
        public long ResponseTicks { get; internal set; }

        /// <summary>
        /// indicates if session is established
        /// </summary>
        /// <returns>
        /// true if session is established
        /// </returns>
        private bool IsSessionEstablished()
        {
            // True only when every identifier and the key are present and the session is still
            // inside its window. Example: ApplicationTicks 1,000, threshold 300,000,000 means
            // valid while now ≤ 300,001,000 ticks. Because each request re-stamps
            // ApplicationTicks, the window restarts with every use.
            return (
                    this.ClientId != Guid.Empty &&
                    this.SessionId != Guid.Empty &&
                    this.EncryptionKeyId != 0 &&
                    this.EncryptionKey != null &&
                    ((this.ApplicationTicks + this.SessionExpirationThreshold) >= DateTime.Now.Ticks)
                   );
        }

        /// <summary>
        /// resets data forcing new session
        /// </summary>
        private static void ResetSession()
        {
            // Same lock as Instance, so a reset cannot interleave with the construction and first
            // establish of a replacement.
            lock (_lockObject)
            {
                _sessionManager = null;
            }
        }

        /// <summary>
        /// Tries three steps in order and stops at the first success: use the current session,
        /// re-establish on the same instance, then discard the instance and let Instance build and
        /// establish a new one. Returns false only if all three fail.
        /// </summary>
        public static bool ValidateSession()
        {
            bool retVal;

            if (!SessionManager.Instance.IsSessionEstablished())
            {
                // This retry keeps the instance's existing ClientId, key and other fields, which
                // the encoder sees because it is given the instance itself.
                SessionManager.Instance.EstablishSession();
                
                if (!SessionManager.Instance.IsSessionEstablished())
                {
                    // After the reset, Instance reads the static field again, so the next line
                    // constructs a brand-new manager with no key and establishes it.
                    SessionManager.ResetSession();

                    retVal = SessionManager.Instance.IsSessionEstablished();
                }
                else
                {
                    retVal = true;
                }
            }
            else
            {
                retVal = true;
            }

            return retVal;
        }

        private static string GetServerResponse(string url)
        {
            return DataModelSupport.GetWebResponse( url );
        }

        /// <summary>
        /// Differs from the single-argument overload only in passing the false flag and postData
        /// through to GetWebResponse.
        /// </summary>
        private static string GetServerResponse(string url, string postData)
        {
            return DataModelSupport.GetWebResponse(url, false, postData);
        }

        /// <summary>
        /// (re)establishes session with the Server
        /// </summary>
        private void EstablishSession()
        {
            string url, 
                    response; 

            // Stamped before the request so CopyResults can derive SessionExpirationThreshold from
            // the server's reply; it stays updated even when the request below fails.
            this.ApplicationTicks = DateTime.Now.Ticks;

			// The request is encoded with whatever key the instance currently holds, which is null
			// for a freshly constructed manager.
			EncodeRequestParametersEstablishSession param = new EncodeRequestParametersEstablishSession(this.EncryptionKey, this);
			param.AddParameters(this);
			url = param.ApplyEncodedRequestToUrl(OnlineServerSupport.handlerEstablishSession);
            
			// Any failure in fetching or decoding is logged and swallowed, leaving the session
			// fields as they were except ApplicationTicks; callers learn of the failure only
			// through IsSessionEstablished.
			try
			{
				response = GetServerResponse(url);

				EstablishSessionServerResponseDecoder decoder = new EstablishSessionServerResponseDecoder(response);
				CopyResults(decoder);
			}
			catch(Exception ex)
			{
				Solmetix.Data.Model.DataModelSupport.SLogErrorLine(ex, "EstablishSession Exception: "+ex.ToString());
			}
        }

        /// <summary>
        /// Decides whether a caller should repeat a request once. The two session-failure statuses
        /// have the side effect of replacing the singleton and establishing a new session before
        /// returning true; the result is true for them even if that new session could not be
        /// established.
        /// </summary>
        private static bool IsRetryRequired(ServerResponseDecoder response)
        {
            bool retVal;
            switch( response.Status )
            {
                case ServerResponseStatus.Succeeded:
                    retVal = false;
                    break;
                // The reset must come before ValidateSession, otherwise validation would keep
                // reusing the stale instance's identifiers.
                case ServerResponseStatus.Failed_Session_InvalidOrExpired:
                    DataModelSupport.SLogVerboseLine(string.Empty, "Re-establishing expired session");
                    ResetSession();
                    ValidateSession();
                    retVal = true;
                    break;
                case ServerResponseStatus.Failed_Session_DataConflictsWithRequestData:
					DataModelSupport.SLogVerboseLine(string.Empty, "WARNING: abandoning session due to conflict with server data");
                    ResetSession();
                    ValidateSession();
                    retVal = true;
                    break;
                // Any other failure status is returned to the caller as is, with no retry.
                default:
                    retVal = false;
                    break;
            }

            return retVal;
        }

        /// <summary>
        /// Runs an art search, retrying once with isRetry true when the server rejects the session.
        /// Exceptions from encoding the URL are outside the try and reach the caller; exceptions
        /// while fetching or decoding become a Failed_ServerException decoder carrying the
        /// exception message.
        /// </summary>
        public static SearchForArtServerResponseDecoder SearchForArt(ISearchForArtRequest request, bool isRetry, uint start, uint count)
        {
            SearchForArtServerResponseDecoder retVal;

            if (SessionManager.ValidateSession())
            {
                // Refreshing the timestamp slides the expiry window forward for this request.
                SessionManager.Instance.ApplicationTicks = DateTime.Now.Ticks;

		        EncodeRequestParameters param = new EncodeRequestParameters(SessionManager.Instance.EncryptionKey, SessionManager.Instance);
				param.AddParameters(request, start, count, SessionManager.AlwaysPostFavorites);
                string url = param.ApplyEncodedRequestToUrl(OnlineServerSupport.handlerSearchForArt);

                try
                {
                    // Favorites are posted only when the list is non-empty and either
                    // AlwaysPostFavorites is set or the filter is Favorite. Example: filter
                    // Favorite with 3 favorites posts them; any other filter with 3 favorites
                    // sends no body while AlwaysPostFavorites is false.
                    bool postXml = true;
                    if (request.Favorites == null || request.Favorites.Count == 0)
                    {
                        postXml = false;
                    }
                    if (!SessionManager.AlwaysPostFavorites &&
                        request.FilterBy != Solmetix.Data.Model.SearchRequest.EnumFilterCriteria.Favorite)
                    {
                        postXml = false;
                    }

                    string response = string.Empty;
                    if (postXml)
                    {
                        response = SessionManager.GetServerResponse(url, DataModelSupport.ConvertListToString(request.Favorites));
                    }
                    else
                    {
                        response = SessionManager.GetServerResponse(url);
                    }

                    // The URL is logged only after the response arrives, so a request that throws
                    // is not logged here.
                    DataModelSupport.SLogVerboseLine(string.Empty, "OnlineServer Art Request: " + url);

                    SearchForArtServerResponseDecoder decoder = new SearchForArtServerResponseDecoder(response);
                    // The recursive call passes isRetry true, which stops any further recursion
                    // and caps the search at two server calls.
                    if( !isRetry && IsRetryRequired(decoder) )
                        retVal = SearchForArt(request, true, start, count);
                    else
                        retVal = decoder;
                }
                catch (Exception ex)
                {
                    retVal = new SearchForArtServerResponseDecoder(ServerResponseStatus.Failed_ServerException, ex.Message);
                }
            }
            else
            {
                // Returned when no session could be obtained; the decoder is built from an empty
                // response instead of from any server reply.
                retVal = new SearchForArtServerResponseDecoder(string.Empty);
            }

            return retVal;
        }

		/// <summary>
		/// Same flow as SearchForArt, including the favorites-posting rule and single retry, but
		/// targets the project search handler and takes the art request interface for its
		/// parameters.
		/// </summary>
		public static SearchForProjectServerResponseDecoder SearchForProject(ISearchForArtRequest request, bool isRetry, uint start, uint count)
		{
			SearchForProjectServerResponseDecoder retVal;

			if (SessionManager.ValidateSession())
			{
				SessionManager.Instance.ApplicationTicks = DateTime.Now.Ticks;

				EncodeRequestParameters param = new EncodeRequestParameters(SessionManager.Instance.EncryptionKey, SessionManager.Instance);
				param.AddParameters(request, start, count, SessionManager.AlwaysPostFavorites);
				string url = param.ApplyEncodedRequestToUrl(OnlineServerSupport.handlerSearchForProject);

				try
				{
					bool postXml = true;
					if (request.Favorites == null || request.Favorites.Count == 0)
					{
						postXml = false;
					}
					if (!SessionManager.AlwaysPostFavorites &&
						request.FilterBy != Solmetix.Data.Model.SearchRequest.EnumFilterCriteria.Favorite)
					{
						postXml = false;
					}

					string response = string.Empty;
					if (postXml)
					{
						response = SessionManager.GetServerResponse(url, DataModelSupport.ConvertListToString(request.Favorites));
					}
					else
					{
						response = SessionManager.GetServerResponse(url);
					}

					DataModelSupport.SLogVerboseLine(string.Empty, "OnlineServer Project Request: " + url);

					SearchForProjectServerResponseDecoder decoder = new SearchForProjectServerResponseDecoder(response);
					if (!isRetry && IsRetryRequired(decoder))
						retVal = SearchForProject(request, true, start, count);
					else
						retVal = decoder;
				}
				catch (Exception ex)
				{
					retVal = new SearchForProjectServerResponseDecoder(ServerResponseStatus.Failed_ServerException, ex.Message);
				}
			}
			else
			{
				retVal = new SearchForProjectServerResponseDecoder(string.Empty);
			}

			return retVal;
		}

        /// <summary>
        /// Convenience entry point that starts as a first attempt, so one retry is allowed.
        /// </summary>
        public static ArtCollectionResponseDecoder GetActiveArtCollections()
        {
            return GetActiveArtCollections(false);
        }

        /// <summary>
        /// Sends only the encoded session parameters to the collections handler, with no
        /// request-specific fields, and retries once on a session failure.
        /// </summary>
        public static ArtCollectionResponseDecoder GetActiveArtCollections(bool isRetry)
        {
            ArtCollectionResponseDecoder retVal;

            if (SessionManager.ValidateSession())
            {
                SessionManager.Instance.ApplicationTicks = DateTime.Now.Ticks;

            	EncodeRequestParameters param = new EncodeRequestParameters(SessionManager.Instance.EncryptionKey, SessionManager.Instance);
				string url = param.ApplyEncodedRequestToUrl(OnlineServerSupport.handlerCollections);

                try
                {
                    string response = SessionManager.GetServerResponse(url);
                    ArtCollectionResponseDecoder decoder = new ArtCollectionResponseDecoder(response);
                    if( !isRetry && IsRetryRequired(decoder) )
                        retVal = GetActiveArtCollections(true);
                    else
                        retVal = decoder;
                }
                catch (Exception ex)
                {
                    retVal = new ArtCollectionResponseDecoder(ServerResponseStatus.Failed_ServerException, ex.Message);
                }
            }
            else
            {
                retVal = new ArtCollectionResponseDecoder(string.Empty);
            }

            return retVal;
        }

        public static ArtCategoryResponseDecoder GetActiveArtCategories()
        {
            return GetActiveArtCategories(false);
        }

        /// <summary>
        /// Same pattern as GetActiveArtCollections, against the categories handler.
        /// </summary>
        public static ArtCategoryResponseDecoder GetActiveArtCategories(bool isRetry)
        {
            ArtCategoryResponseDecoder retVal;

            if (SessionManager.ValidateSession())
            {
                SessionManager.Instance.ApplicationTicks = DateTime.Now.Ticks;

                EncodeRequestParameters param = new EncodeRequestParameters(SessionManager.Instance.EncryptionKey, SessionManager.Instance);
                string url = param.ApplyEncodedRequestToUrl(OnlineServerSupport.handlerCategories);

                try
                {
                    string response = SessionManager.GetServerResponse(url);
                    ArtCategoryResponseDecoder decoder = new ArtCategoryResponseDecoder(response);
                    if (!isRetry && IsRetryRequired(decoder))
                        retVal = GetActiveArtCategories(true);
                    else
                        retVal = decoder;
                }
                catch (Exception ex)
                {
                    retVal = new ArtCategoryResponseDecoder(ServerResponseStatus.Failed_ServerException, ex.Message);
                }
            }
            else
            {
                retVal = new ArtCategoryResponseDecoder(string.Empty);
            }

            return retVal;
        }


        /// <summary>
        /// Thrown by the worker's URI builders when ValidateSession returns false; the synchronous
        /// downloads turn it into a failure decoder, while the async starters let it reach the
        /// caller.
        /// </summary>
        public class SessionInvalidException : ApplicationException
        {
            private const string DEFAULT_MESSAGE = "A valid session could not be acquired";
            internal SessionInvalidException() : base(DEFAULT_MESSAGE) { }
            internal SessionInvalidException(Exception innerException) : base(DEFAULT_MESSAGE, innerException) { }
            internal SessionInvalidException(string message) : base(message) { }
            internal SessionInvalidException(string message, Exception innerException) : base(message, innerException) { }
        }

        /// <summary>
        /// Read by both search methods to decide whether favorites go in the request body and also
        /// passed to the parameter encoder.
        /// </summary>
        private static bool AlwaysPostFavorites = false;

        /// <summary>
        /// Downloads art images and project files through one WebClientWorker. Synchronous calls
        /// return a decoder directly; async calls raise completion events whose arguments carry a
        /// decoder, after at most one hidden retry when the session was rejected. Once Dispose
        /// runs, the worker field is null and every entry point throws ObjectDisposedException.
        /// </summary>
        public class DownloadFileWorker : IDisposable
        {
            /// <summary>
            /// Set to null by Dispose, which is how the other members detect disposal.
            /// </summary>
            private WebClientWorker _worker = new WebClientWorker();
            /// <summary>
            /// Lets the worker's handlers be attached once, on the first async call, and tells
            /// Dispose whether there is anything to detach.
            /// </summary>
            private bool _eventsInitialized;

            #region public events

            /// <summary>
            /// Raised with the caller's own token in UserState instead of the internal
            /// AsyncRequestData.
            /// </summary>
            public event DownloadProgressChangedEventHandler DownloadProgressChanged;

            public delegate void DownloadImageCompletedEventHandler(object sender, DownloadImageCompletedEventArgs e);
            public event DownloadImageCompletedEventHandler DownloadImageCompleted;

            public delegate void DownloadProjectCompletedEventHandler(object sender, DownloadProjectCompletedEventArgs e);
            public event DownloadProjectCompletedEventHandler DownloadProjectCompleted;

            private void OnDownloadProgressChanged(DownloadProgressChangedEventArgs e)
            {
                if (this.DownloadProgressChanged != null)
                    this.DownloadProgressChanged(this, e);
            }

            private void OnDownloadDataCompleted(DownloadImageCompletedEventArgs e)
            {
                if (this.DownloadImageCompleted != null)
                    this.DownloadImageCompleted(this, e);
            }

            private void OnDownloadFileCompleted(DownloadProjectCompletedEventArgs e)
            {
                if (this.DownloadProjectCompleted != null)
                    this.DownloadProjectCompleted(this, e);
            }

            /// <summary>
            /// Unwraps the AsyncRequestData that was passed as the worker's state and re-raises
            /// progress with the caller's token and the original byte counts.
            /// </summary>
            private void OnDownloadProgressChanged(object sender, DownloadProgressChangedEventArgs e)
            {
                var requestData = (AsyncRequestData)e.UserState;
                OnDownloadProgressChanged(new DownloadProgressChangedEventArgs(
                    e.ProgressPercentage,
                    requestData.UserToken,
                    e.BytesReceived,
                    e.TotalBytesToReceive));
            }

            /// <summary>
            /// Handles completion of an async image download: builds the decoder and either
            /// restarts the download once for a session failure or raises DownloadImageCompleted.
            /// Subscribers get one completion per request, because a restarted request returns
            /// before raising the event.
            /// </summary>
            private void OnDownloadDataCompleted(object sender, DownloadDataCompletedEventArgs e)
            {
                var requestData = (AsyncRequestData)e.UserState;
                // The payload is passed on only for a completed, error-free download; the event
                // args build the decoder immediately.
                var eventArgs = new DownloadImageCompletedEventArgs(
                    (!e.Cancelled && e.Error == null) ? e.Result : null,
                    e.ContentType,
                    e.Error,
                    e.Cancelled,
                    requestData.UserToken);

                // IsRetryRequired has already replaced the session at this point when it returns
                // true.
                if (!requestData.IsRetry && eventArgs.Decoder != null && IsRetryRequired(eventArgs.Decoder))
                {
                    // Marked before restarting so the second completion cannot trigger a third
                    // attempt.
                    requestData.SetRetry();

                    try
                    {
                        // GetUri rebuilds the URL from the stored arguments, so the retry is
                        // encoded with the newly established session and key; the same request
                        // data is passed so the token is preserved.
                        Uri sourceUri = requestData.GetUri(this);
                        this._worker.DownloadDataAsync(sourceUri, requestData);
                        return;
                    }
                    catch (Exception ex)
                    {
                        // If the retry cannot be started, for example because disposal or session
                        // validation throws, the caller gets that exception as a failed completion
                        // instead.
                        eventArgs = new DownloadImageCompletedEventArgs(
                            null,
                            e.ContentType,
                            ex,
                            false,
                            requestData.UserToken);
                    }
                }

                OnDownloadDataCompleted(eventArgs);
            }

            private void OnDownloadFileCompleted(object sender, DownloadFileCompletedEventArgs e)
            {
                var requestData = (AsyncRequestData)e.UserState;
                var eventArgs = new DownloadProjectCompletedEventArgs(
                    (!e.Cancelled && e.Error == null) ? e.FilePath : null,
                    e.ContentType,
                    e.Error,
                    e.Cancelled,
                    requestData.UserToken);

                if (!requestData.IsRetry && eventArgs.Decoder != null && IsRetryRequired(eventArgs.Decoder))
                {
                    requestData.SetRetry();

                    try
                    {
                        Uri sourceUri = requestData.GetUri(this);
                        this._worker.DownloadFileAsync(sourceUri, requestData);
                        return;
                    }
                    catch (Exception ex)
                    {
                        eventArgs = new DownloadProjectCompletedEventArgs(
                            null,
                            e.ContentType,
                            ex,
                            false,
                            requestData.UserToken);
                    }
                }

                OnDownloadFileCompleted(eventArgs);
            }

            /// <summary>
            /// Lazily attaches the worker handlers exactly once. The async starters build their URI
            /// before calling this, so a disposed worker throws ObjectDisposedException there
            /// before this lock would see a null field.
            /// </summary>
            private void InitializeEvents()
            {
                lock (this._worker)
                {
                    if (!this._eventsInitialized)
                    {
                        this._eventsInitialized = true;

                        this._worker.DownloadProgressChanged += OnDownloadProgressChanged;
                        this._worker.DownloadDataCompleted += OnDownloadDataCompleted;
                        this._worker.DownloadFileCompleted += OnDownloadFileCompleted;
                    }
                }
            }

            #endregion

            #region internal helpers

            /// <summary>
            /// Per-request state handed to the worker: the caller's token, a one-way retry flag and
            /// the arguments needed to rebuild the request URL.
            /// </summary>
            internal abstract class AsyncRequestData
            {
                public abstract Uri GetUri(DownloadFileWorker owner);

                public object UserToken { get; private set; }

                /// <summary>
                /// Starts false and can only become true through SetRetry.
                /// </summary>
                public bool IsRetry { get; private set; }

                public AsyncRequestData(object userToken)
                {
                    this.UserToken = userToken;
                    this.IsRetry = false;
                }

                public void SetRetry()
                {
                    this.IsRetry = true;
                }
            }

            internal class ImageAsyncRequestData : AsyncRequestData
            {
                private Guid _collectionId;
                private string _filename;
                private bool _isThumbnail;
                
                public ImageAsyncRequestData(Guid collectionId, string filename, bool isThumbnail, object userToken)
                    : base(userToken)
                {
                    this._collectionId = collectionId;
                    this._filename = filename;
                    this._isThumbnail = isThumbnail;
                }
                
                public override Uri GetUri(DownloadFileWorker owner)
                {
                    return owner.GetImageUri(this._collectionId, this._filename, this._isThumbnail);
                }
            }

            internal class ProjectAsyncRequestData : AsyncRequestData
            {
                private Guid _assetId;
                private Guid _collectionId;

                public ProjectAsyncRequestData(Guid assetId, Guid collectionId, object userToken)
                    : base(userToken)
                {
                    this._assetId = assetId;
                    this._collectionId = collectionId;
                }
                
                public override Uri GetUri(DownloadFileWorker owner)
                {
                    return owner.GetProjectUri(this._assetId, this._collectionId);
                }
            }

            #endregion

            #region helpers

            /// <summary>
            /// Validates arguments, then the session, then refreshes ApplicationTicks and encodes
            /// collection and file name against the thumbnail or full-file handler. Validation
            /// order decides which exception a caller sees when several inputs are bad.
            /// </summary>
            private Uri GetImageUri(Guid collectionId, string filename, bool isThumbnail)
            {
                // check these here to guarantee the exception is thrown within the user's thread and not in the async event
                if (this._worker == null)
                {
                    throw new ObjectDisposedException(typeof (DownloadFileWorker).FullName);
                }
                else if (filename == null)
                {
                    throw new ArgumentNullException("filename");
                }
                else if (collectionId == Guid.Empty)
                {
                    throw new ArgumentException("Invalid argument \"collectionId\"");
                }
                else if (!SessionManager.ValidateSession())
                {
                    throw new SessionInvalidException();
                }
                else
                {
                    SessionManager.Instance.ApplicationTicks = DateTime.Now.Ticks;

                    EncodeRequestParameters param = new EncodeRequestParameters(SessionManager.Instance.EncryptionKey, SessionManager.Instance);
                    param.AddParameters(collectionId, filename);
                    string url = param.ApplyEncodedRequestToUrl((isThumbnail) ? OnlineServerSupport.handlerDownloadArtThumbnail : OnlineServerSupport.handlerDownloadArtFile);

                    return new Uri(url);
                }
            }

            private Uri GetProjectUri(Guid assetId, Guid collectionId)
            {
                // check these here to guarantee the exception is thrown within the user's thread and not in the async event
                if (this._worker == null)
                {
                    throw new ObjectDisposedException(typeof (DownloadFileWorker).FullName);
                }
                else if (assetId == Guid.Empty)
                {
                    throw new ArgumentException("Invalid argument \"assetId\"");
                }
                else if (collectionId == Guid.Empty)
                {
                    throw new ArgumentException("Invalid argument \"collectionId\"");
                }
                else if (!SessionManager.ValidateSession())
                {
                    throw new SessionInvalidException();
                }
                else
                {
                    SessionManager.Instance.ApplicationTicks = DateTime.Now.Ticks;

                    EncodeRequestParameters param = new EncodeRequestParameters(SessionManager.Instance.EncryptionKey, SessionManager.Instance);
                    param.AddParameters(assetId, collectionId);
                    string url = param.ApplyEncodedRequestToUrl(OnlineServerSupport.handlerDownloadProjectTemplate);

                    return new Uri(url);
                }
            }

            /// <summary>
            /// Synchronous fetch that returns raw bytes and the reply's content type; the URI check
            /// throws straight to the caller.
            /// </summary>
            private byte[] DownloadImage(Guid collectionId, string filename, bool isThumbnail, out string contentType)
            {
                // build the url
                Uri url = GetImageUri(collectionId, filename, isThumbnail);

                // do it
                return this._worker.DownloadData(url, out contentType);
            }

            /// <summary>
            /// Treats a content type containing "text/plain", in any case, as a server status
            /// message instead of image data. That text is written to a new temp file, registered
            /// for later deletion, read back as UTF-8 and decoded; any other content type is
            /// decoded as blob bytes. A null content type throws here.
            /// </summary>
            private GetBlobServerResponseDecoder DownloadImageInternal(Guid collectionId, string filename, bool isThumbnail)
            {
                GetBlobServerResponseDecoder retVal = null;

                string contentType;
                byte[] data = DownloadImage(collectionId, filename, isThumbnail, out contentType);
                if (contentType.ToLower().Contains("text/plain"))
                {
                    // add temp file name to the resource list for deletion on app close
                    var tempFileNames = Application.Current.Resources["TempFileNames"] as List<string>;
                    if (tempFileNames == null)
                    {
                        tempFileNames = new List<string>();
                    }
                    string tempFileName = Path.GetTempFileName();
                    tempFileNames.Add(tempFileName);
                    Application.Current.Resources["TempFileNames"] = tempFileNames;

                    File.WriteAllBytes(tempFileName, data);
                    // The text is decoded from the file just written, so the decoder sees the same
                    // bytes the server sent.
                    using (var fileStream = File.Open(tempFileName, FileMode.Open))
                    using (var reader = new StreamReader(fileStream, Encoding.UTF8))
                    {
                        retVal = new GetBlobServerResponseDecoder(reader.ReadToEnd());
                    }
                }
                else
                {
                    retVal = new GetBlobServerResponseDecoder(data);
                }

                return retVal;
            }

            /// <summary>
            /// Synchronous image download with at most two server calls. Every exception, including
            /// argument checks and SessionInvalidException from the URI builder, is returned as a
            /// Failed_ServerException decoder instead of being thrown, unlike the async starter.
            /// </summary>
            public GetBlobServerResponseDecoder DownloadImage(Guid collectionId, string filename, bool isThumbnail)
            {
                GetBlobServerResponseDecoder retVal = null;

                try
                {
                    retVal = DownloadImageInternal(collectionId, filename, isThumbnail);
                    // The second attempt rebuilds the URI, so it uses the session IsRetryRequired
                    // has just re-established.
                    if (IsRetryRequired(retVal))
                    {
                        retVal = DownloadImageInternal(collectionId, filename, isThumbnail);
                    }
                }
                catch (Exception ex)
                {
                    retVal = new GetBlobServerResponseDecoder(ServerResponseStatus.Failed_ServerException, ex.Message);
                }

                return retVal;
            }

            /// <summary>
            /// Downloads to a file chosen by the worker and returns its path along with the content
            /// type.
            /// </summary>
            private string DownloadProject(Guid assetId, Guid collectionId, out string contentType)
            {
                // build the url
                Uri url = GetProjectUri(assetId, collectionId);

                // do it
                return this._worker.DownloadFile(url, out contentType);
            }

            /// <summary>
            /// A text/plain reply is a server message: the file is read as UTF-8, decoded and then
            /// deleted. Any other reply is reported as success with LocalFilePath set, and the file
            /// is left on disk for the caller.
            /// </summary>
            private GetProjectServerResponseDecoder DownloadProjectInternal(Guid assetId, Guid collectionId)
            {
                GetProjectServerResponseDecoder retVal = null;

                string contentType, filePath;
                filePath = DownloadProject(assetId, collectionId, out contentType);
                if (contentType.ToLower().Contains("text/plain"))
                {
                    using (StreamReader reader = new StreamReader(filePath, Encoding.UTF8))
                    {
                        retVal = new GetProjectServerResponseDecoder(reader.ReadToEnd());
                    }

                    // Deleted only after the reader is disposed, because an open reader would keep
                    // the file in use.
                    File.Delete(filePath);
                }
                else
                {
                    retVal = new GetProjectServerResponseDecoder(ServerResponseStatus.Succeeded, string.Empty);
                    retVal.LocalFilePath = filePath;
                }

                return retVal;
            }

            /// <summary>
            /// Synchronous project download with the same single-retry and exception-to-decoder
            /// rules as DownloadImage.
            /// </summary>
            public GetProjectServerResponseDecoder DownloadProject(Guid assetId, Guid collectionId)
            {
                GetProjectServerResponseDecoder retVal = null;

                try
                {
                    retVal = DownloadProjectInternal(assetId, collectionId);
                    if (IsRetryRequired(retVal))
                    {
                        retVal = DownloadProjectInternal(assetId, collectionId);
                    }
                }
                catch (Exception ex)
                {
                    retVal = new GetProjectServerResponseDecoder(ServerResponseStatus.Failed_ServerException, ex.Message);
                }

                return retVal;
            }

            #endregion

            #region methods

            public void DownloadImageAsync(Guid collectionId, string filename, bool isThumbnail, object userToken)
            {
                // build the url
                Uri url = GetImageUri(collectionId, filename, isThumbnail);
                
                // init
                InitializeEvents();

                // invoke
                AsyncRequestData requestData = new ImageAsyncRequestData(collectionId, filename, isThumbnail, userToken);
                // The request data carries the arguments so OnDownloadDataCompleted can rebuild
                // the URL for a retry.
                _worker.DownloadDataAsync(url, requestData);
            }

            public void DownloadProjectAsync(Guid assetId, Guid collectionId, object userToken)
            {
                // build the url
                Uri url = GetProjectUri(assetId, collectionId);
                
                // init
                InitializeEvents();

                // invoke
                AsyncRequestData requestData = new ProjectAsyncRequestData(assetId, collectionId, userToken);
                this._worker.DownloadFileAsync(url, requestData);
            }

            /// <summary>
            /// Forwards cancellation to the worker; the pending request then completes with a
            /// Failed_Operation_Canceled decoder through the usual completion event.
            /// </summary>
            public void CancelAsync()
            {
                if (this._worker == null)
                {
                    throw new ObjectDisposedException(typeof (DownloadFileWorker).FullName);
                }
                else
                {
                    this._worker.CancelAsync();
                }
            }

            /// <summary>
            /// Clears subscribers first so nothing is raised to them afterwards, detaches the
            /// internal handlers under the same lock InitializeEvents uses, then disposes and drops
            /// the worker. A second call finds the field null and does nothing.
            /// </summary>
            public void Dispose()
            {
                #region handlers

                this.DownloadProgressChanged = null;
                this.DownloadImageCompleted = null;
                this.DownloadProjectCompleted = null;
                
                #endregion
                
                if( this._worker != null )
                {
                    lock (this._worker)
                    {
                        if (this._eventsInitialized)
                        {
                            this._worker.DownloadProgressChanged -= OnDownloadProgressChanged;
                            this._worker.DownloadDataCompleted -= OnDownloadDataCompleted;
                            this._worker.DownloadFileCompleted -= OnDownloadFileCompleted;
                        }
                    }
                    this._worker.Dispose();
                    // Nulling the field is what makes later calls throw ObjectDisposedException.
                    this._worker = null;
                }
            }

            #endregion

            /// <summary>
            /// Builds the image decoder eagerly in the constructor, so Decoder is set on every
            /// path, including a Failed_ServerException decoder when building it throws.
            /// </summary>
            public class DownloadImageCompletedEventArgs : DownloadCompletedEventArgs
            {
                private GetBlobServerResponseDecoder _decoder;

                internal DownloadImageCompletedEventArgs(byte[] result, string contentType, Exception exception, bool cancelled, object userToken)
                    : base(contentType, exception, cancelled, userToken)
                {
                    this._decoder = null;

                    try
                    {
                        if (exception != null)
                        {
                            // An exception is reported as Failed_Operation_Canceled when the
                            // request was also cancelled, and otherwise as Failed, with the
                            // exception message in both cases.
                            this._decoder = new GetBlobServerResponseDecoder((cancelled) ? ServerResponseStatus.Failed_Operation_Canceled : ServerResponseStatus.Failed, exception.Message);
                            return;
                        }
                        else if (cancelled)
                        {
                            this._decoder = new GetBlobServerResponseDecoder(ServerResponseStatus.Failed_Operation_Canceled, string.Empty);
                            return;
                        }

                        // Same text/plain handling as DownloadImageInternal: a registered temp
                        // file is written and read back as UTF-8, while any other content type is
                        // decoded as blob bytes.
                        if (contentType.ToLower().Contains("text/plain"))
                        {
                            // add temp file name to the resource list for deletion on app close
                            var tempFileNames = Application.Current.Resources["TempFileNames"] as List<string>;
                            if (tempFileNames == null)
                            {
                                tempFileNames = new List<string>();
                            }
                            string tempFileName = Path.GetTempFileName();
                            tempFileNames.Add(tempFileName);
                            Application.Current.Resources["TempFileNames"] = tempFileNames;

                            File.WriteAllBytes(tempFileName, result);
                            using (var fileStream = File.Open(tempFileName, FileMode.Open))
                            using (var reader = new StreamReader(fileStream, Encoding.UTF8))
                            {
                                this._decoder = new GetBlobServerResponseDecoder(reader.ReadToEnd());
                            }
                        }
                        else
                        {
                            this._decoder = new GetBlobServerResponseDecoder(result);
                        }
                        return;
                    }
                    catch (Exception ex)
                    {
                        this._decoder = new GetBlobServerResponseDecoder(ServerResponseStatus.Failed_ServerException, ex.Message);
                    }
                }

                public GetBlobServerResponseDecoder Decoder { get { return this._decoder; } }
            }

            /// <summary>
            /// Builds the project decoder eagerly, with the same error and cancellation mapping as
            /// the image arguments, from a file path instead of bytes.
            /// </summary>
            public class DownloadProjectCompletedEventArgs : DownloadCompletedEventArgs
            {
                private GetProjectServerResponseDecoder _decoder;

                internal DownloadProjectCompletedEventArgs(string filePath, string contentType, Exception exception, bool cancelled, object userToken)
                    : base(contentType, exception, cancelled, userToken)
                {
                    this._decoder = null;

                    try
                    {
                        if (exception != null)
                        {
                            this._decoder = new GetProjectServerResponseDecoder((cancelled) ? ServerResponseStatus.Failed_Operation_Canceled : ServerResponseStatus.Failed, exception.Message);
                            return;
                        }
                        else if (cancelled)
                        {
                            this._decoder = new GetProjectServerResponseDecoder(ServerResponseStatus.Failed_Operation_Canceled, string.Empty);
                            return;
                        }

                        if (contentType.ToLower().Contains("text/plain"))
                        {
                            using (StreamReader reader = new StreamReader(filePath, Encoding.UTF8))
                            {
                                this._decoder = new GetProjectServerResponseDecoder(reader.ReadToEnd());
                            }

                            // A text reply's file is removed here, while a successful download's
                            // file stays on disk and is handed over through LocalFilePath.
                            File.Delete(filePath);
                        }
                        else
                        {
                            this._decoder = new GetProjectServerResponseDecoder(ServerResponseStatus.Succeeded, string.Empty);
                            this._decoder.LocalFilePath = filePath;
                        }
                        return;
                    }
                    catch (Exception ex)
                    {
                        this._decoder = new GetProjectServerResponseDecoder(ServerResponseStatus.Failed_ServerException, ex.Message);
                    }
                }

                public GetProjectServerResponseDecoder Decoder { get { return this._decoder; } }
            }
        }
    }

	#endregion
}
