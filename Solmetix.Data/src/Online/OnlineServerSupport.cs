#region Using _
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Media.Imaging;
using System.Windows.Threading;

using Solmetix.Common.Utilities;
using Solmetix.Common.Data;
using Solmetix.Data.Model;
#endregion //Using

namespace Solmetix.Data.Online
{
    /// <summary>
    /// This class includes the functions supporting the online content of the application:
    ///     Searching Art by keyword
    ///     Searching Project by keyword
    ///     Art Categories and Collections
    ///     Downloading art and project files from the server
    /// </summary>
    public class OnlineServerSupport 
    {
        public const int MaximumResultSetSize = 1000;

        /// <summary>
        /// These static fields copy ServerURL values when the type initializes. Later changes to
        /// ServerURL are not seen here, and the fields that are not readonly can be reassigned.
        /// </summary>
        public static long AspNetDebugPort = ServerURL.AspNetDebugPort;
        public static string ServerDomainDebug = ServerURL.ServerDomainDebug;
        public static string ArtDomain = ServerURL.ArtDomain;
        public static readonly string ServerDomain = ServerURL.ServerDomain;
        public static string ArtRoot = ServerURL.ArtDomain;

        public static readonly string PreviewImageServer = ServerURL.PreviewImageServer;
        public static string PreviewFilePath = ServerURL.PreviewFilePath;
        public static string ProjectFilePath = ServerURL.ProjectFilePath;
        public static string ServerApplication = ServerURL.ServerApplication;
        public static string DefaultHandlerExtension = ServerURL.DefaultHandlerExtension;
        public static string DefaultPageExtension = ServerURL.DefaultPageExtension;
        public static readonly string HandlerExtension = ServerURL.HandlerExtension;
        public static readonly string ProjectExtension = ServerURL.ProjectExtension;
        public static readonly string  ServerBaseUrl = ServerURL.ServerBaseUrl;


        /// <summary>
        /// These URLs are built once during static initialization, in textual order, from
        /// ServerBaseUrl and HandlerExtension. They must stay below those fields, or the base and
        /// extension would read as empty. Example: the art file URL is ServerBaseUrl + "image" +
        /// HandlerExtension.
        /// </summary>
        internal static readonly string handlerEstablishSession =
            ServerBaseUrl + "sessionEstablish" + HandlerExtension;

        internal static readonly string handlerSearchForArt =
            ServerBaseUrl + "searchArtByKeyword" + HandlerExtension;

        internal static readonly string handlerSearchForProject =
            ServerBaseUrl + "searchProjectByKeyword" + HandlerExtension;

        internal static readonly string handlerCategories =
            ServerBaseUrl + "Categories" + HandlerExtension;

        internal static readonly string handlerCollections =
            ServerBaseUrl + "Collections" + HandlerExtension;

        internal static readonly string handlerDownloadArtFile =
            ServerBaseUrl + "image" + HandlerExtension;

        internal static readonly string handlerDownloadArtThumbnail =
            ServerBaseUrl + "thumbnail" + HandlerExtension;

        internal static readonly string handlerDownloadProjectTemplate =
            ServerBaseUrl + "Project" + HandlerExtension;

        private static char[] itemsSeparator = { '@' };
        private static char[] fieldsSeparator = { '|' };
        public static char[] keyAndValueSeparator = { '=' };
        public static char[] keyValuePairsSeparator = { '&' };

        public const string ExceptionTag = "EXCEPTION";
        /// <summary>
        /// Start tag of an exception message returned by the server.
        /// </summary>
        private const string ExceptionMessageStartTag = "@@";

        public const string ApplicationLogName = "log";
        public const string ApplicationSessionManagerName = "sessions";

        /// <summary>
        /// Generates list(s) that are separated by the separator.
        /// </summary>
        /// <param name="list"></param>
        /// <param name="separator"></param>
        /// <returns></returns>
        public static string ListToString(List<string> list, string separator)
        {
            StringBuilder sb = new StringBuilder();
            foreach (string str in list)
                sb.Append(string.Format(LIST_FORMATTER, str, separator));

            string returnString = string.Empty;
            if (sb.Length > 0)
                    returnString = sb.Remove(sb.ToString().LastIndexOf(separator), separator.Length).ToString();
            return returnString; ;
        }

        #region For Caching Purposes

        internal static byte[] GetThumbnail(
            EnumAssetType eat,
            Guid collectionId,  // main collection (some sub-collections) is the applicable column
            Guid assetId, 
            string filename,
            out bool existsLocally)
        {
            // existsLocally is cleared only when the bytes have to be fetched from the server.
            existsLocally = true;

            byte[] ret = null;

            if (DataProvider._cs != null)
            {
                // For collections in the standard, deluxe or pro thumbnail sets, that database's
                // result is returned as is, null included. Only other collections, or a null
                // DataProvider._cs, can fall through to the server.
                if (DataProvider._cs.StandardThumbs != null && DataProvider._cs.StandardThumbs.Contains(collectionId))
                    return _FetchFromLocalThumbCache(DbFactory.ThumbsStandard, ref collectionId, ref assetId);
                else if (DataProvider._cs.DeluxeThumbs != null && DataProvider._cs.DeluxeThumbs.Contains(collectionId))
                    return _FetchFromLocalThumbCache(DbFactory.ThumbsDeluxe, ref collectionId, ref assetId);
                else if (DataProvider._cs.ProThumbs != null && DataProvider._cs.ProThumbs.Contains(collectionId))
                    return _FetchFromLocalThumbCache(DbFactory.ThumbsPro, ref collectionId, ref assetId);
                else
                    ret = _FetchFromLocalThumbCache(DbFactory.ThumbnailCache, ref collectionId, ref assetId);
            }

            if (ret == null)
            {
                existsLocally = false;
                ret = _FetchFromOnline(true, collectionId, filename);
                if (ret != null)
                {
                    // A downloaded thumbnail is handed to CacheOnlineThumb under assetId.
                    CacheOnlineThumb(eat, assetId, ret);
                }
            }

            return ret;
        }

        /// <summary>
        /// Stores only raster, vector and project assets, and only when there are bytes and a
        /// thumbnail cache database. assetId is returned either way.
        /// </summary>
        internal static Guid CacheOnlineThumb(EnumAssetType eat, Guid assetId, byte[] ret)
        {
            IAssetRender rb = null;
            if (EnumAssetType.RasterImage == eat)
                rb = new RasterImageAsset(assetId);
            else if (EnumAssetType.VectorImage == eat)
                rb = new VectorImageAsset(assetId);
            else if (EnumAssetType.Project == eat)
                rb = new ProjectAsset(assetId);

            if (rb != null && ret != null && DbFactory.ThumbnailCache != null)
            {
                rb.RenderBlob = ret;
                DataProvider._ws.addItemToThumbCache(rb);
            }

            return assetId;
        }

        /// <summary>
        /// Finds the blob through the asset's aRenders column. A null database gives null.
        /// </summary>
        private static byte[] _FetchFromLocalThumbCache(Database db, ref Guid collectionId, ref Guid assetId)
        {
            byte[] ret = null;

            if (db != null)
            {
                // select the associated pre-cached thumb from the "Assets" table and return the value from the "RenderedBlobs" table
                ret = db.getBlobValue("SELECT " + db.sqlBlobLength("rbBlob") + ", rbBlob FROM RenderedBlobs WHERE rbId IN " +
                    "(SELECT aRenders FROM Assets WHERE aAsset = " + db.sqlGuid(assetId) + " );");
            }

            return ret;
        }
        private static byte[] _FetchFromOnline(bool isThumbnail, Guid collectionId, string filename)
        {
            // Uses a fresh worker per call. Synchronous downloads never subscribe to its events,
            // and it is disposed at once.
            using (DownloadFileWorker fw = new DownloadFileWorker())
            {
                return fw.DownloadImage(collectionId, filename, isThumbnail);
            }
        }
        internal static string GetProject(Guid collectionId, Guid AssetId)
        {
            using (DownloadFileWorker fw = new DownloadFileWorker())
            {
                return fw.DownloadProject(AssetId, collectionId);
            }
        }

        #endregion

        /// <summary>
        /// Return Art Collections if session is valid
        /// </summary>
        /// <returns></returns>
        public static ArtCollectionResponseDecoder GetArtCollections()
        {

            // When the session is invalid or the server reports failure, an empty decoder built
            // from an empty string is returned instead of null.
            if (SessionManager.ValidateSession())
            {
                SessionManager sm = SessionManager.Instance;
                ArtCollectionResponseDecoder collectionResults = SessionManager.GetActiveArtCollections();

                if (collectionResults.Status == ServerResponseStatus.Succeeded)
                    return collectionResults;
            }
            return new ArtCollectionResponseDecoder(string.Empty);
        }

        /// <summary>
        /// Return Art Categories if session is valid
        /// </summary>
        /// <returns></returns>
        public static ArtCategoryResponseDecoder GetArtCategories()
        {

            if (SessionManager.ValidateSession())
            {
                SessionManager sm = SessionManager.Instance;
                ArtCategoryResponseDecoder artCategoryCollections = SessionManager.GetActiveArtCategories();

                if (artCategoryCollections.Status == ServerResponseStatus.Succeeded)
                    return artCategoryCollections;
            }
            return new ArtCategoryResponseDecoder(string.Empty);
        }


        /// <summary>
        /// This method calls the actual server function to return decoded Art search results.
        /// </summary>
        /// <param name="searchRequest"></param>
        /// <returns></returns>
        public static SearchResponse GetArtListByKeywords(SearchRequest searchRequest, Dispatcher dispatcher)
        {
            // Uses the request's own Start and Count.
            return GetArtListByKeywords(searchRequest, dispatcher, searchRequest.Start, searchRequest.Count);
        }
        private static BitmapImage Placeholder { get; set; }

        public static SearchResponse GetArtListByKeywords(SearchRequest searchRequest, Dispatcher dispatcher, uint start, uint count)
        {
            Stopwatch stopwatch = new Stopwatch();
            stopwatch.Start();
            long returnedBytes = 0;

            SearchResponse response = new SearchResponse(searchRequest);
            response.RangeStartIndex = start;

            if (searchRequest.IsValid())
            {
                if (SessionManager.ValidateSession())
                {
                    try
                    {
                        SearchForArtServerResponseDecoder resultSet = SessionManager.SearchForArt(searchRequest, false, start, count);

                        // Placeholder is static and shared by art and project searches. It is
                        // loaded once, by whichever search first runs with
                        // DoNotLoadThumbIntoMemory false, and with that search's cache option.
                        // Freezing makes the bitmap usable from threads other than the one that
                        // created it.
                        if (Placeholder == null && searchRequest.DoNotLoadThumbIntoMemory == false)
                        {
                            Placeholder = DataModelSupport.LoadThumbnail(
                                searchRequest.PlaceholderThumbnail, BitmapCacheOption.None);
                            Placeholder.Freeze();
                        }
                        if (resultSet != null && resultSet.responseRaw != null)
                            returnedBytes = resultSet.responseRaw.Length;

                        // A null decoder throws on this read and is reported as ErrorApiLayer by
                        // the general catch below.
                        if (resultSet.Status == ServerResponseStatus.Succeeded)
                        {
                            // Every per-item array in the art decoder is indexed without a length
                            // check, so each must hold at least ResultPageSize entries. A shorter
                            // one throws, and the request is reported as ErrorApiLayer.
                            for (long idx = 0; idx < resultSet.ResultPageSize; idx++)
                            {
                                ImageSearchResponseItem results = new ImageSearchResponseItem();

                                results.Id = resultSet.AssetId[idx];

                                results.Metadata.FriendlyName = resultSet.FriendlyName[idx];

                                results.Metadata.Keywords = DataModelSupport.ConvertStringToList(resultSet.KeywordList[idx], ',');

                                results.Metadata.Collection = resultSet.Collection[idx];
                                // Collection, category and subcategory names come from the local
                                // asset store. An id it does not find leaves the name unset.
                                Asset found = DataProvider._cs.FindAsset(results.Metadata.Collection, EnumAssetType.ArtCollection);
                                if (found != null)
                                    results.Metadata.CollectionName = found.FriendlyName;

                                results.Metadata.Category = resultSet.Category[idx];
                                found = DataProvider._cs.FindAsset(results.Metadata.Category, EnumAssetType.ArtCategory);
                                if (found != null)
                                    results.Metadata.CategoryName = found.FriendlyName;
                                
                                results.Metadata.Subcategory = resultSet.Subcategory[idx];
                                found = DataProvider._cs.FindAsset(results.Metadata.Subcategory, EnumAssetType.ArtSubCategory);
                                if (found != null)
                                    results.Metadata.SubcategoryName = found.FriendlyName;
                                
                                results.Metadata.HasCommercialUseRights = resultSet.HasCommercialUseRights[idx];

                                results.ImageWidth = resultSet.ImageWidth[idx];

                                results.ImageHeight = resultSet.ImageHeight[idx];

                                results.Size = resultSet.Size[idx];

                                // Server codes are cast to enums without a range check, so an
                                // unknown code passes through as an undefined enum value.
                                results.AssetType = (EnumAssetType)resultSet.AssetType[idx];

                                results.OriginalFilename = resultSet.OriginalFilename[idx];

                                results.ImageType = (EnumImageType)resultSet.ImageType[idx];

                                results.ImageUnit = (EnumMeasurementUnit)resultSet.ImageUnit[idx];

                                results.ImageFormat = (EnumImageFormat)resultSet.FileExtensionId[idx];

                                // Counts from searchRequest.Start, while RangeStartIndex above
                                // comes from the start argument.
                                results.ResultSetIndex = searchRequest.Start + (uint)idx;

                                // Page number by integer division. With Start 100 and a page size
                                // of 50, the item at idx 3 has ResultSetIndex 103 and
                                // ResultPageIndex 2.
                                results.ResultPageIndex = results.ResultSetIndex / resultSet.ResultPageSize;

                                results.SourceRepository = SearchResponseItem.EnumSourceRepository.PrintShop_Online;


                                // If no search has loaded the placeholder yet, this assigns null
                                // and the item has no thumbnail.
                                if (searchRequest.PlaceholderThumbnail != null && results.Thumbnail == null)
                                    results.Thumbnail = Placeholder;

                                response.Items.Add(results);
                            }

                            response.IsCommercialUseRightFiltered = resultSet.IsCommercialUseRightFiltered;
                            response.CategoryNameIdMapping = resultSet.CategoryNameIdMapping;
                            response.SubcategoryNameIdMapping = resultSet.SubcategoryNameIdMapping;
                            response.CategorySubcategoryNameMapping = resultSet.CategorySubcategoryNameMapping;
                            // Art results carry no orientation, facet or paperstock data, so empty
                            // values are set in their place.
                            response.PortraitOrientationFiltered = new bool[0];
                            response.FacetCountFiltered = new int[0];

                            response.PaperstockNameIdMapping = new List<KeyValuePair<string, Guid>>();
                            // Ticks are 100 ns each, so 2,500,000 ticks give 250 ms.
                            response.ExecutionMillisecondsServer = resultSet.ResponseTicks / TimeSpan.TicksPerMillisecond;

                            response.ResultSetTotalSize = resultSet.ResultSetSize;
                            // RangeEndIndex is inclusive: start 20 with 10 items gives 29. It is
                            // left unset when there are no items, because Count - 1 on a uint
                            // would give start - 1, or wrap around when start is 0.
                            if (response.Items.Count > 0)
                                response.RangeEndIndex = response.RangeStartIndex + (uint)response.Items.Count - 1;

                            response.StatusMessage = resultSet.StatusMessage;

                            response.OnlineStatus = EnumSearchResultStatus.Succeeded;
                        }
                        else
                        {
                            // On any failure status the total size is zero and no items are added.
                            // An invalid or expired session is kept distinct from other server
                            // errors.
                            response.ResultSetTotalSize = 0;

                            switch (resultSet.Status)
                            {
                                case ServerResponseStatus.Failed_Session_InvalidOrExpired:
                                    response.OnlineStatus = EnumSearchResultStatus.ErrorOnlineServer_SessionFailure;
                                    break;
                                default:
                                    response.OnlineStatus = EnumSearchResultStatus.ErrorOnlineServer;
                                    break;
                            }
                        }
                    }
                    catch (System.Net.WebException webex)
                    {
                        response.OnlineStatus = EnumSearchResultStatus.ErrorConnectivity;
                        response.Exception = webex;
                    }
                    catch (Exception ex)
                    {
                        response.OnlineStatus = EnumSearchResultStatus.ErrorApiLayer;
                        response.Exception = ex;
                    }
                }
                else
                {
                    response.OnlineStatus = EnumSearchResultStatus.ErrorOnlineServer_SessionFailure;
                    // The session manager's status message carries the reason for the failure.
                    response.Exception = new Exception(SessionManager.Instance.StatusMessage);
                }
            }
            else
            {
                // An invalid request never reaches the server and carries no exception.
                response.OnlineStatus = EnumSearchResultStatus.InvalidArgument;
            }

            // Logged for every outcome; returnedBytes stays 0 when no raw response arrived.
            DataModelSupport.SLogVerboseLine(ART_LOG, STATUS_LOG + response.OnlineStatus
                + RETURNED_BYTES_LOG + returnedBytes
                + ELAPSED_TIME_LOG + stopwatch.ElapsedMilliseconds.ToString() + MS_LOG);

            return response;
        }

        /// <summary>
        /// This method calls the actual server function to return decoded Project search results.
        /// </summary>
        /// <param name="searchRequest"></param>
        /// <returns></returns>
        public static SearchResponse GetProjectListByKeywords(SearchRequest searchRequest, Dispatcher dispatcher, uint start, uint count)
        {
            Stopwatch stopwatch = new Stopwatch();
            stopwatch.Start();
            long returnedBytes = 0;

            SearchResponse response = new SearchResponse(searchRequest);
            response.RangeStartIndex = start;

            if (searchRequest.IsValid())
            {
                if (SessionManager.ValidateSession())
                {
                    try
                    {
                        SearchForProjectServerResponseDecoder resultSet = SessionManager.SearchForProject(searchRequest, false, start, count);

                        if (Placeholder == null && searchRequest.DoNotLoadThumbIntoMemory == false)
                        {
                            // Project searches load the placeholder with OnLoad and art searches
                            // with None, but only the first load takes effect.
                            Placeholder = DataModelSupport.LoadThumbnail(
                                searchRequest.PlaceholderThumbnail, BitmapCacheOption.OnLoad);
                            Placeholder.Freeze();
                        }
                        if (resultSet != null && resultSet.responseRaw != null)
                            returnedBytes = resultSet.responseRaw.Length;

                        if (resultSet.Status == ServerResponseStatus.Succeeded)
                        {
                            uint index = 0;
                            for (long idx = 0; idx < resultSet.ResultPageSize; idx++)
                            {
                                ProjectSearchResponseItem item = new ProjectSearchResponseItem();

                                item.Id = resultSet.Id[idx];
                                item.AssetType = (EnumAssetType)resultSet.AssetType[idx];
                                item.SourceRepository = resultSet.SourceRepository[idx];

                                item.Metadata.Collection = resultSet.Collection[idx];
                                item.Metadata.CollectionName = resultSet.CollectionName[idx];

                                item.Metadata.Subcategory = resultSet.Subcategory[idx];
                                item.Metadata.SubcategoryName = resultSet.SubcategoryName[idx];

                                item.Metadata.Category = resultSet.Category[idx];
                                item.Metadata.CategoryName = resultSet.CategoryName[idx];

                                item.Metadata.FriendlyName = resultSet.FriendlyName[idx];

                                item.ProjectVersion = resultSet.ProjectVersion[idx];

                                item.LastUsed = resultSet.LastUsed[idx];

                                item.ReferenceProjectGuid = resultSet.ReferenceProjectGuid[idx];

                                item.ProjectClassification = resultSet.ProjectClassification[idx];
                                item.ProjectClassificationName = resultSet.ProjectClassificationName[idx];

                                item.Paperstock = resultSet.Paperstock[idx];
                                item.PaperstockName = resultSet.PaperstockName[idx];

                                item.ProjectLocation = resultSet.ProjectLocation[idx];

                                // These arrays are optional in the project decoder. When one is
                                // null or shorter than the page, the item keeps its default value
                                // for that field.
                                if (resultSet.HasCommercialUseRights != null && idx < resultSet.HasCommercialUseRights.Length)
                                    item.Metadata.HasCommercialUseRights = resultSet.HasCommercialUseRights[idx];

                                if (resultSet.KeywordList != null && idx < resultSet.KeywordList.Length)
                                    item.Metadata.Keywords = DataModelSupport.ConvertStringToList(resultSet.KeywordList[idx], ',');

                                if (searchRequest.PlaceholderThumbnail != null && item.Thumbnail == null)
                                    item.Thumbnail = Placeholder;

                                if (resultSet.IsPortraitOrientation != null && idx < resultSet.IsPortraitOrientation.Length)
                                    item.IsPortraitOrientation = resultSet.IsPortraitOrientation[idx];

                                if (resultSet.FacetCount != null && idx < resultSet.FacetCount.Length)
                                    item.FacetCount = resultSet.FacetCount[idx];

                                if (resultSet.ProjectLayout != null && idx < resultSet.ProjectLayout.Length)
                                    item.ProjectLayout = resultSet.ProjectLayout[idx];

                                if (resultSet.ProjectLayoutName != null && idx < resultSet.ProjectLayoutName.Length)
                                    item.ProjectLayoutName = resultSet.ProjectLayoutName[idx];

                                item.ResultSetIndex = searchRequest.Start + index;

                                // Unlike the art search, ResultPageIndex here is the item's
                                // position within the returned page (0, 1, 2, ...). ResultSetIndex
                                // is searchRequest.Start plus that position.
                                item.ResultPageIndex = index++;

                                response.Items.Add(item);
                            }

                            response.IsCommercialUseRightFiltered = resultSet.IsCommercialUseRightFiltered;
                            response.PortraitOrientationFiltered = resultSet.PortraitOrientationFiltered;
                            response.CategoryNameIdMapping = resultSet.CategoryNameIdMapping;
                            response.SubcategoryNameIdMapping = resultSet.SubcategoryNameIdMapping;
                            response.CategorySubcategoryNameMapping = resultSet.CategorySubcategoryNameMapping;
                            response.PaperstockNameIdMapping = resultSet.PaperstockNameIdMapping;
                            response.FacetCountFiltered = resultSet.FacetCountFiltered;
                            response.ProjectLayoutNameIdMapping = resultSet.ProjectLayoutNameIdMapping;
                            response.ExecutionMillisecondsServer = resultSet.ResponseTicks / TimeSpan.TicksPerMillisecond;

                            // Return PageSize if Server Count unexpectedly low.

                            response.ResultSetTotalSize = resultSet.ResultPageSize > resultSet.ResultSetSize ? resultSet.ResultPageSize : resultSet.ResultSetSize;
                            if (response.Items.Count > 0)
                                response.RangeEndIndex = response.RangeStartIndex + (uint)response.Items.Count - 1;

                            response.StatusMessage = resultSet.StatusMessage;

                            response.OnlineStatus = EnumSearchResultStatus.Succeeded;
                        }
                        else
                        {
                            response.ResultSetTotalSize = 0;

                            switch (resultSet.Status)
                            {
                                case ServerResponseStatus.Failed_Session_InvalidOrExpired:
                                    response.OnlineStatus = EnumSearchResultStatus.ErrorOnlineServer_SessionFailure;
                                    break;
                                default:
                                    response.OnlineStatus = EnumSearchResultStatus.ErrorOnlineServer;
                                    break;
                            }
                        }

                    }
                    catch (System.Net.WebException webex)
                    {
                        response.OnlineStatus = EnumSearchResultStatus.ErrorConnectivity;
                        response.Exception = webex;
                    }
                    catch (Exception ex)
                    {
                        response.OnlineStatus = EnumSearchResultStatus.ErrorApiLayer;
                        response.Exception = ex;
                    }
                }
                else
                {
                    response.OnlineStatus = EnumSearchResultStatus.ErrorOnlineServer_SessionFailure;
                    response.Exception = new Exception(SessionManager.Instance.StatusMessage);
                }
            }
            else
            {
                response.OnlineStatus = EnumSearchResultStatus.InvalidArgument;
            }

            DataModelSupport.SLogVerboseLine(PROJECT_LOG, STATUS_LOG + response.OnlineStatus
                + RETURNED_BYTES_LOG + returnedBytes
                + ELAPSED_TIME_LOG + stopwatch.ElapsedMilliseconds.ToString() + MS_LOG);

            return response;
        }

        #region Helper Methods

        /// <summary>
        /// EscapeDataString encodes a space as %20, never as a plus: "a b&amp;c" becomes
        /// "a%20b%26c".
        /// </summary>
        public static string UrlEncode(string text)
        {
            return Uri.EscapeDataString(text);
        }

        /// <summary>
        /// Plus signs become spaces before unescaping so that an encoded plus survives: "a+b%2Bc"
        /// becomes "a b+c". Unescaping first would turn %2B into a plus and then into a space.
        /// </summary>
        public static string UrlDecode(string text)
        {
            //Handle chars previously escaped in a space context
            text = text.Replace("+", " ");
            return Uri.UnescapeDataString(text);
        }

        /// <summary>
        /// Returns the decoded value of the first pair whose key matches, ignoring case, or an
        /// empty string when the key is absent. Wrapping the input in ampersands lets the first and
        /// last pairs match the same "&amp;key=" pattern. It also keeps the key "id" from matching
        /// inside "userid=".
        /// </summary>
        public static string GetUrlEncodedKey(string urlEncoded, string key)
        {
            urlEncoded = "&" + urlEncoded + "&";
            int equalGuardIdx = urlEncoded.IndexOf("&" + key + "=", StringComparison.OrdinalIgnoreCase);
            if (equalGuardIdx < 0)
                return string.Empty;

            // Skips the leading ampersand and the equals sign. Example: "&id=12&name=a%20b&" with
            // key "name" matches at 6, so the value starts at 6 + 2 + 4 = 12 and decodes to "a b".
            int guidStartIdx = equalGuardIdx + 2 + key.Length;
            int guidEndIdx = urlEncoded.IndexOf("&", guidStartIdx);
            if (guidEndIdx < 0)
                return string.Empty;

            return UrlDecode(urlEncoded.Substring(guidStartIdx, guidEndIdx - guidStartIdx));
        }

        #endregion

        #region Log Strings

        const string PH_LOG_FORMATTER = "Loading placeholder thumbnail {0} page index={1}, resultSet index={2}";
        const string PH_LOG_HEADER = "placeholderThumbnail.BeginInvoke:";

        const string ART_LOG = "OnlineServerSupport:GetArtListByKeywords";
        const string PROJECT_LOG = "OnlineServerSupport:GetProjectListByKeywords";
        const string STATUS_LOG = "Status: ";
        const string RETURNED_BYTES_LOG = "\tReturned bytes: ";
        const string ELAPSED_TIME_LOG = "\tElapsed time: ";
        const string MS_LOG = " ms";
        const string LIST_FORMATTER = "{0}{1}";
        const string PLUS = "+";
        const string AMP = "&";
        const string SPACE = " ";
        const string EQUALS = "=";

        #endregion

        /// <summary>
        /// Wraps SessionManager.DownloadFileWorker and re-raises its events with the caller's own
        /// user token. After Dispose, _worker is null and every public method throws
        /// ObjectDisposedException.
        /// </summary>
        public class DownloadFileWorker : IDisposable
        {
            #region Constructor, Destructor

            public DownloadFileWorker()
            { }
            #endregion Constructor, Destructor

            private SessionManager.DownloadFileWorker _worker = new SessionManager.DownloadFileWorker();

            const string DEFAULT_MESSAGE = "Server response error";

            /// <summary>
            /// Thrown inside the completion handlers when the server status is not Succeeded. It is
            /// caught there and handed to subscribers as the event's error, and is never propagated
            /// to the caller.
            /// </summary>
            public class ServerResponseException : System.ApplicationException
            {
                public ServerResponseStatus Status { get; private set; }

                internal ServerResponseException(ServerResponseStatus status) : base(DEFAULT_MESSAGE)
                {
                    Status = status;
                }
                internal ServerResponseException(ServerResponseStatus status, Exception innerException) : base(DEFAULT_MESSAGE, innerException)
                {
                    Status = status;
                }
                internal ServerResponseException(ServerResponseStatus status, string message) : base(message)
                {
                    Status = status;
                }
                internal ServerResponseException(ServerResponseStatus status, string message, Exception innerException) : base(message, innerException)
                {
                    Status = status;
                }
            }

            #region Download Events

            public event DownloadProgressChangedEventHandler DownloadProgressChanged;

            public class DownloadImageCompletedEventArgs : DownloadCompletedEventArgs
            {
                private ImageAsset _result;

                /// <summary>
                /// The base receives the caller's original token, not the wrapper. A result is
                /// built only for an Asset or an ImageSearchResponseItem whose type is raster or
                /// vector; anything else leaves Result null.
                /// </summary>
                internal DownloadImageCompletedEventArgs(byte[] resultBlob, string contentType,
                    Exception exception, bool cancelled, UserToken userToken)
                    : base(contentType, exception, cancelled, userToken.OriginalUserToken)
                {
                    Guid collectionId = userToken.CollectionId;

                    IAssetImage imgAsset = userToken.Asset;

                    // A null blob from a cancelled or failed download still yields an asset, with
                    // a null Blob.
                    if (imgAsset != null)
                    {
                        EnumAssetType eat;
                        Guid id;
                        string name = string.Empty;
                        
                        Asset asset = imgAsset as Asset;
                        if (asset != null)
                        {
                            id = asset.Id;
                            // Tray items report their image type through ImageAssetType instead of
                            // AssetType.
                            UserTrayItemAsset item = asset as UserTrayItemAsset;
                            if (item != null)
                            {
                                eat = item.ImageAssetType;
                                name = item.ImgFriendlyName;
                            }
                            else
                            {
                                eat = asset.AssetType;
                                name = ((Asset)imgAsset).FriendlyName;
                            }
                        }
                        else
                        {
                            ImageSearchResponseItem result = imgAsset as ImageSearchResponseItem;
                            if (result != null)
                            {
                                eat = result.AssetType;
                                id = result.Id;
                                if (result.Metadata != null && result.Metadata.FriendlyName != null)
                                    name = result.Metadata.FriendlyName;
                                else
                                    name = string.Empty;
                            }
                            else
                            {
                                _result = null;
                                return;
                            }
                        }

                        switch (eat)
                        {
                            case EnumAssetType.RasterImage:
                                RasterImageAsset rasterImageAsset = new RasterImageAsset(id);
                                // Only raster assets record OriginalSize, taken from the reported
                                // width and height.
                                rasterImageAsset.OriginalSize = new System.Windows.Size(imgAsset.ImageWidth, imgAsset.ImageHeight);
                                _result = rasterImageAsset;
                                _result.Blob = resultBlob;
                                break;
                            case EnumAssetType.VectorImage:
                                _result = new VectorImageAsset(id);
                                _result.Blob = resultBlob;
                                break;
                            default:
                                _result = null;
                                return;
                        }

                        _result.FriendlyName = name;
                        _result.ImageFormat = imgAsset.ImageFormat;
                        _result.ImageHeight = imgAsset.ImageHeight;
                        _result.ImageType = imgAsset.ImageType;
                        _result.ImageUnit = imgAsset.ImageUnit;
                        _result.ImageWidth = imgAsset.ImageWidth;
                        _result.LastUsed = imgAsset.LastUsed;
                        _result.OriginalFilename = imgAsset.OriginalFilename;
                        _result.Size = imgAsset.Size;
                    }
                    else
                        _result = null;
                }
                /// <summary>
                /// Goes through RaiseExceptionIfNecessary first, so subscribers should check Error
                /// and Cancelled before reading Result.
                /// </summary>
                public ImageAsset Result
                {
                    get {
                        RaiseExceptionIfNecessary();
                        return _result;
                    }
                }

            } //end class DownloadImageCompletedEventArgs

            public delegate void DownloadImageCompletedEventHandler(object sender, DownloadImageCompletedEventArgs e);
            public event DownloadImageCompletedEventHandler DownloadImageCompleted;

            public event DownloadFileCompletedEventHandler DownloadProjectCompleted;
            #endregion

            #region Event Handlers

            private void OnDownloadProgressChanged(DownloadProgressChangedEventArgs e)
            {
                if (DownloadProgressChanged != null)
                    DownloadProgressChanged(this, e);
            }
            private void OnDownloadDataCompleted(DownloadImageCompletedEventArgs e)
            {
                if (DownloadImageCompleted != null)
                    DownloadImageCompleted(this, e);
            }
            private void OnDownloadFileCompleted(DownloadFileCompletedEventArgs e)
            {
                if (DownloadProjectCompleted != null)
                    DownloadProjectCompleted(this, e);
            }

            /// <summary>
            /// Image downloads wrap the caller's token in a UserToken, and it is unwrapped here so
            /// progress events show the caller's token. Project downloads pass the token unwrapped,
            /// so their events go through unchanged.
            /// </summary>
            private void OnDownloadProgressChanged(object sender, DownloadProgressChangedEventArgs e)
            {
                UserToken userToken = e.UserState as UserToken;
                if (userToken != null)
                {
                    e = new DownloadProgressChangedEventArgs(
                        e.ProgressPercentage, userToken.OriginalUserToken, e.BytesReceived, e.TotalBytesToReceive);
                }

                OnDownloadProgressChanged(e);
            }

            /// <summary>
            /// A non-success status becomes a ServerResponseException, reported as Error with a
            /// null blob. Any exception while building the arguments is reported the same way, so
            /// such failures still reach subscribers as an error.
            /// </summary>
            private void OnDownloadDataCompleted(object sender, SessionManager.DownloadFileWorker.DownloadImageCompletedEventArgs e)
            {
                DownloadImageCompletedEventArgs downloadCompletedEventArgs = null;
                try
                {
                    byte[] resultBlob = null;
                    if (!e.Cancelled && e.Error == null)
                    {
                        if (e.Decoder.Status != ServerResponseStatus.Succeeded)
                            throw new ServerResponseException(e.Decoder.Status);
                        else
                            resultBlob = e.Decoder.Blob;
                    }

                    downloadCompletedEventArgs = new DownloadImageCompletedEventArgs(
                        resultBlob, e.ContentType, e.Error, e.Cancelled, (UserToken)e.UserState);
                }
                catch (Exception error)
                {
                    downloadCompletedEventArgs = new DownloadImageCompletedEventArgs(
                        null, e.ContentType, error, e.Cancelled, (UserToken)e.UserState);
                }

                OnDownloadDataCompleted(downloadCompletedEventArgs);
            }

            private void OnDownloadFileCompleted(object sender, SessionManager.DownloadFileWorker.DownloadProjectCompletedEventArgs e)
            {
                DownloadFileCompletedEventArgs downloadCompletedEventArgs = null;
                try
                {
                    string resultFile = null;
                    if (!e.Cancelled && e.Error == null)
                    {
                        if (e.Decoder.Status != ServerResponseStatus.Succeeded)
                        {
                            // The partly written local file is deleted before the failure is
                            // reported. On success the subscriber receives its path.
                            if (e.Decoder.LocalFilePath != null)
                                File.Delete(e.Decoder.LocalFilePath);
                            throw new ServerResponseException(e.Decoder.Status);
                        }
                        else
                            resultFile = e.Decoder.LocalFilePath;
                    }

                    downloadCompletedEventArgs = new DownloadFileCompletedEventArgs(
                        resultFile, e.ContentType, e.Error, e.Cancelled, e.UserState);
                }
                catch (Exception error)
                {
                    downloadCompletedEventArgs = new DownloadFileCompletedEventArgs(
                        null, e.ContentType, error, e.Cancelled, e.UserState);
                }

                OnDownloadFileCompleted(downloadCompletedEventArgs);
            }
            #endregion Event Handlers

            #region User Token Helper Class

            /// <summary>
            /// Carries the caller's token together with the collection and asset, which the image
            /// completion handler needs to build the result. It is used only for image downloads.
            /// </summary>
            internal class UserToken
            {
                public object OriginalUserToken { get; private set; }
                public Guid CollectionId { get; private set; }
                public IAssetImage Asset { get; private set; }
                public UserToken(object originalUserToken, Guid collectionId, IAssetImage asset)
                {
                    OriginalUserToken = originalUserToken;
                    CollectionId = collectionId;
                    Asset = asset;
                }
            }
            #endregion User Token Helper Class

            #region Public Methods

            private bool _eventsInitialized;

            /// <summary>
            /// Subscribes to the inner worker once, and only when an asynchronous download starts.
            /// The flag is read and set under the same lock that Dispose takes.
            /// </summary>
            private void InitializeEvents()
            {
                lock (_worker)
                {
                    if (!_eventsInitialized)
                    {
                        _eventsInitialized = true;

                        _worker.DownloadProgressChanged +=
                            new DownloadProgressChangedEventHandler(OnDownloadProgressChanged);
                        _worker.DownloadImageCompleted +=
                            new SessionManager.DownloadFileWorker.DownloadImageCompletedEventHandler(OnDownloadDataCompleted);
                        _worker.DownloadProjectCompleted +=
                            new SessionManager.DownloadFileWorker.DownloadProjectCompletedEventHandler(OnDownloadFileCompleted);
                    }
                }
            }

            public byte[] DownloadImage(
                Guid collectionId,
                string filename,
                bool isThumbnail)
            {
                if (_worker == null)
                {
                    throw new ObjectDisposedException(typeof(DownloadFileWorker).FullName);
                }

                GetBlobServerResponseDecoder resultDecoder =
                    _worker.DownloadImage(collectionId, filename, isThumbnail);

                // A non-success status returns null rather than throwing.
                if (resultDecoder.Status != ServerResponseStatus.Succeeded)
                    return null;

                return resultDecoder.Blob;
            }
            public string DownloadProject(
                Guid assetId,
                Guid collectionId)
            {
                if (_worker == null)
                {
                    throw new ObjectDisposedException(typeof(DownloadFileWorker).FullName);
                }
                
                GetProjectServerResponseDecoder resultDecoder =
                    _worker.DownloadProject(assetId, collectionId);

                // A non-success status returns null; on success this is the path of the downloaded
                // local file.
                if (resultDecoder.Status != ServerResponseStatus.Succeeded)
                    return null;

                return resultDecoder.LocalFilePath;
            }

            public void DownloadImageAsync(
                Guid collectionId,
                IAssetImage img,
                bool isThumbnail,
                object userToken)
            {
                if (_worker == null)
                {
                    throw new ObjectDisposedException(typeof(DownloadFileWorker).FullName);
                }

                InitializeEvents();

                // img must not be null; its OriginalFilename is the file name requested from the
                // server.
                _worker.DownloadImageAsync(
                    collectionId, 
                    img.OriginalFilename, 
                    isThumbnail,
                    new UserToken(userToken, collectionId, img));
            }

            public void DownloadProjectAsync(
                Guid assetId,
                Guid collectionId,
                object userToken)
            {
                if (_worker == null)
                {
                    throw new ObjectDisposedException(typeof(DownloadFileWorker).FullName);
                }

                InitializeEvents();

                // The token is passed as is, so project completion and progress events carry it
                // directly.
                _worker.DownloadProjectAsync(
                    assetId, 
                    collectionId, 
                    userToken);
            }

            public void CancelAsync()
            {
                if (_worker == null)
                {
                    throw new ObjectDisposedException(typeof(DownloadFileWorker).FullName);
                }
                _worker.CancelAsync();
            }

            #endregion Public Methods

            /// <summary>
            /// Subscribers are cleared first so no event reaches them after disposal. Removing
            /// freshly created delegates works because delegates compare equal by target and
            /// method. Setting _worker to null makes later calls throw ObjectDisposedException and
            /// makes a second Dispose skip this block.
            /// </summary>
            public void Dispose()
            {
                DownloadProgressChanged = null;
                DownloadImageCompleted = null;
                DownloadProjectCompleted = null;
 
                if (_worker != null)
                {
                    lock (_worker)
                    {
                        if (_eventsInitialized)
                        {
                            _worker.DownloadProgressChanged -=
                                new DownloadProgressChangedEventHandler(OnDownloadProgressChanged);
                            _worker.DownloadImageCompleted -=
                                new SessionManager.DownloadFileWorker.DownloadImageCompletedEventHandler(OnDownloadDataCompleted);
                            _worker.DownloadProjectCompleted -=
                                new SessionManager.DownloadFileWorker.DownloadProjectCompletedEventHandler(OnDownloadFileCompleted);
                        }
                    }
                    _worker.Dispose();
                    _worker = null;
                }
            }
        } //end class DownloadFileWorker

    } //end class OnlineServerSupport
}
