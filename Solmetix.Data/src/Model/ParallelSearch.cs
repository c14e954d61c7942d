/*
 * Runs one gallery search against three sources at once: the user repository, local shop content
 * and online shop content. Each source has its own thread-pool worker, and results are merged into
 * one page. Each source owns a slot, indexed by ThreadIdentifier, in SearchResponses, ResetEvents
 * and CachedResultSetSizes. Callers go in order: ConfigureSearch, then ExecuteSearch per source,
 * then WaitForCompletion, then GetUserResults or GetCombinedResponse. Per-source result totals are
 * cached while the request text stays the same, so a later page queries only sources whose range
 * overlaps the requested window. Cancel flags the search and signals every event so a blocked wait
 * returns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows.Threading;

namespace Solmetix.Data.Model
{
    public class ParallelSearch : IDisposable
    {
        /// <summary>
        /// One slot per ThreadIdentifier value. All three per-slot arrays are sized by this
        /// constant.
        /// </summary>
        private const int SEARCH_THREADS = 3;

        /// <summary>
        /// Static, so it is shared by every instance. It guards Wait between Cancel and
        /// WaitForCompletion.
        /// </summary>
        private static object _lockObj = new object();

        /// <summary>
        /// Reloaded by ConfigureSearch and used by RegisterFavorites to flag matching items.
        /// </summary>
        protected List<Guid> Favorites;

        /// <summary>
        /// Holds the start time from ConfigureSearch until GetCombinedResponse turns it into
        /// elapsed ticks.
        /// </summary>
        internal long Ticks { get; set; }
        /// <summary>
        /// A signaled event means its slot has no search running. SearchThread resets it when
        /// queued and sets it when done.
        /// </summary>
        public ManualResetEvent[] ResetEvents { get; private set; }
        public Dispatcher Dispatcher { get; private set; }
        public SearchResponse[] SearchResponses { get; private set; }
        /// <summary>
        /// Total result count per slot from the last run. Workers write it, and
        /// TranslateSearchRequestRange reads it to map a page onto each slot.
        /// </summary>
        private uint[] CachedResultSetSizes { get; set; }
        /// <summary>
        /// Text of the request the cached sizes belong to.
        /// </summary>
        private String CachedSearch { get; set; }
        /// <summary>
        /// Sum of the Local and Online cached sizes. Zero means the total is not yet known, which
        /// disables range translation.
        /// </summary>
        private uint CombinedResultSetSize { get; set; }
        private bool Canceled { get; set; }

        internal SearchRequest SearchRequest { get; private set; }

        /// <summary>
        /// Non-null only while WaitForCompletion is blocked.
        /// </summary>
        internal WaitAll Wait { get; set; }

        /// <summary>
        /// Values double as array indexes: User 0, Local 1, Online 2.
        /// </summary>
        public enum ThreadIdentifier
        {
            User,
            Local,
            Online
        }

        #region IDisposable Members

        /// <summary>
        /// Disposes the per-slot events and empties each response's item list. A worker that
        /// finishes afterwards sees ResetEvents as null in its finally block and skips signaling.
        /// </summary>
        public void Dispose()
        {
            
            if (ResetEvents != null)
                foreach (ManualResetEvent resetEvent in ResetEvents)
                    resetEvent.Dispose();
            ResetEvents = null;

            Dispatcher = null;

            if (SearchResponses != null)
                foreach (SearchResponse resp in SearchResponses)
                    if (resp != null && resp.Items != null)
                        resp.Items.Clear();

            Favorites = null;
            SearchRequest = null;
            if (Wait != null)
                Wait.Dispose();
            Wait = null;
        }

        #endregion IDisposable Members


        /// <summary>
        /// Canceled is set before the lock is taken. A wait in progress then has all its events
        /// signaled, so WaitHandle.WaitAll returns even though workers may still run.
        /// </summary>
        internal void Cancel()
        {
            Canceled = true;
            lock (_lockObj)
            {
                if (Wait != null)
                    Wait.SetAll();
            }
        }

        public ParallelSearch(Dispatcher dispatcher)
        {
            Dispatcher = dispatcher;
            SearchResponses = new SearchResponse[SEARCH_THREADS];
            ResetEvents = new ManualResetEvent[SEARCH_THREADS];

            // Events start signaled, so a slot that never gets a worker does not block
            // WaitForCompletion.
            for (int i = 0; i < SEARCH_THREADS; i++)
                ResetEvents[i] = new ManualResetEvent(true);
        }

        #region Private Methods

        /// <summary>
        /// Copies the requested window out of the per-source responses into combined, walking the
        /// sources in slot order. The first repository target decides which responses take part.
        /// </summary>
        private void PopulateCombinedResults(SearchResponse combined)
        {
            uint actualStart = SearchRequest.Start;
            uint actualCount = SearchRequest.Count;

            // Clamps the window to the end of the combined set. For example, Start 40, Count 20
            // and combined size 50 give a count of 10 and actualEnd 49.
            if (actualStart + actualCount > CombinedResultSetSize)
                actualCount = CombinedResultSetSize - actualStart;

            uint actualEnd = actualStart + actualCount - 1;
            uint count = actualEnd - actualStart + 1;

            if (SearchRequest.TargetRepositories == null)
                return;

            List<SearchResponse> responses = new List<SearchResponse>();
            // A User target merges only the user response. A PrintShop target merges local and
            // then online. Any other target leaves combined empty.
            if (SearchRequest.EnumTargetRepository.User == SearchRequest.TargetRepositories[(int)ThreadIdentifier.User])
            {
                if (SearchResponses[(int)ThreadIdentifier.User] != null)
                    responses.Add(SearchResponses[(int)ThreadIdentifier.User]);
            }
            else if (SearchRequest.EnumTargetRepository.PrintShop == SearchRequest.TargetRepositories[(int)ThreadIdentifier.User])
            {
                if (SearchResponses[(int)ThreadIdentifier.Local] != null)
                    responses.Add(SearchResponses[(int)ThreadIdentifier.Local]);

                if (SearchResponses[(int)ThreadIdentifier.Online] != null)
                    responses.Add(SearchResponses[(int)ThreadIdentifier.Online]);
            }
            else
                return;

            if ((responses == null) || (responses.Count == 0))
                return;

            combined.RangeEndIndex = actualEnd;


            // globalWalker is the position of the current response's first item in the merged
            // order. adjustedStart is the request start relative to that response, or 0 once the
            // walker has passed it. With local size 30 and Start 40, the online response gets
            // walker 30 and adjustedStart 10.
            uint globalWalker = 0;
            foreach (SearchResponse response in responses)
            {
                uint adjustedStart = (globalWalker > SearchRequest.Start) ? 0 : SearchRequest.Start - globalWalker;

                if ((response != null)
                    && (response.Items != null)
                    && (adjustedStart >= response.RangeStartIndex)
                    && (adjustedStart <= response.RangeEndIndex))
                {
                    // Takes items in order, skipping nulls, until the window's count is used up.
                    foreach (SearchResponseItem item in response.Items)
                    {
                        if (item != null)
                        {
                            combined.Items.Add(item);
                            count--;
                            if (count <= 0)
                                break;
                        }
                    }
                    if (count <= 0)
                        break;
                }

                // The walker advances by each response's full total even when that response
                // contributed nothing.
                globalWalker += response.ResultSetTotalSize;
            }
        }

        /// <summary>
        /// Flags items whose Id is among the favorites loaded by ConfigureSearch. When the items
        /// came from the user repository, it also tags them with the User source.
        /// </summary>
        private void RegisterFavorites(SearchResponse searchResponse, bool fromUserRepository)
        {
            if (searchResponse != null && searchResponse.Items != null)
            {
                foreach (SearchResponseItem searchResponseItem in searchResponse.Items)
                {
                    if (Favorites.Contains(searchResponseItem.Id))
                        searchResponseItem.Metadata.Favorite = true;

                    if (fromUserRepository)
                        searchResponseItem.SourceRepository = SearchResponseItem.EnumSourceRepository.User;
                }
            }
        }

        #endregion Private Methods


        #region Public Methods

        /// <summary>
        /// The user search never goes online, so its online status is set to Succeeded. Favorites
        /// are marked and thumbnails start loading on the Dispatcher before the response is
        /// returned.
        /// </summary>
        public SearchResponse GetUserResults() 
        {
            SearchResponse response = SearchResponses[(int)ThreadIdentifier.User];
            if (response != null)
                response.OnlineStatus = EnumSearchResultStatus.Succeeded;

            RegisterFavorites(response, true);

            SearchRequest.ThumbnailManager.LoadThumbnailsAsync(Dispatcher, response);
            return response;
        }

        public SearchResponse GetCombinedResponse()
        {
            SearchResponse combined = new SearchResponse(SearchRequest);

            // if cancelled in the middle of a search (before all 3 searches complete) then return.
            if (Canceled) 
            {
                combined.LocalStatus = EnumSearchResultStatus.Canceled;
                combined.OnlineStatus = EnumSearchResultStatus.Canceled;
                return combined;
            }


            // When the user slot has a response, its local status is used and online counts as
            // succeeded. Otherwise each status comes from the local and online slots separately.
            if (SearchResponses[(int)ThreadIdentifier.User] != null)
            {
                combined.LocalStatus = SearchResponses[(int)ThreadIdentifier.User].LocalStatus;
                combined.OnlineStatus = EnumSearchResultStatus.Succeeded;
            }
            else
            {
                if (SearchResponses[(int)ThreadIdentifier.Local] != null)
                    combined.LocalStatus = SearchResponses[(int)ThreadIdentifier.Local].LocalStatus;

                if (SearchResponses[(int)ThreadIdentifier.Online] != null)
                    combined.OnlineStatus = SearchResponses[(int)ThreadIdentifier.Online].OnlineStatus;
            }


            combined.ResultSetTotalSize = CombinedResultSetSize;

            PopulateCombinedResults(combined);

            // Converts the start time into elapsed ticks. For example, 25,000,000 ticks becomes
            // 2,500 ms at 10,000 ticks per millisecond.
            Ticks = DateTime.Now.Ticks - Ticks;

            combined.ExecutionMillisecondsServer = 0; // 0 to indicate this is a "combined" search (vs. a server search, which this is not)
            combined.ExecutionMillisecondsTotal = Ticks / TimeSpan.TicksPerMillisecond;

            // Starts true and is ANDed with every source that returned items. It stays true only
            // if each such source reports the filter.
            combined.IsCommercialUseRightFiltered = true;

            List<bool> portraitOrientationFiltered = new List<bool>();
            List<int> facetCountFiltered = new List<int>();

            combined.CategoryNameIdMapping = new List<KeyValuePair<string, Guid>>();
            combined.SubcategoryNameIdMapping = new List<KeyValuePair<string, Guid>>();
            combined.CategorySubcategoryNameMapping = new Dictionary<string, List<string>>();
            combined.PaperstockNameIdMapping = new List<KeyValuePair<string, Guid>>();
            combined.ProjectLayoutNameIdMapping = new List<KeyValuePair<string, Guid>>();

            // Starts at 1, so only the Local and Online slots feed the merged timings, messages,
            // filters and mappings.
            for (int i = 1; i < SEARCH_THREADS; i++)
            {
                SearchResponse threadSearchResponse = SearchResponses[i];

                if (threadSearchResponse != null)
                {
                    // Server time is the largest of the sources' times.
                    combined.ExecutionMillisecondsServer = Math.Max(combined.ExecutionMillisecondsServer, threadSearchResponse.ExecutionMillisecondsServer);
                    // Appends one bracketed entry per source, tagged with its slot index, e.g.
                    // "[Thread #1: …][Thread #2: …]".
                    combined.StatusMessage += String.Format("[Thread #{0}: {1}]", i, threadSearchResponse.StatusMessage);

                    // Filter values are merged only from sources that returned items. The result
                    // keeps first-seen order and has no duplicates.
                    if (threadSearchResponse.Items.Count > 0)
                    {
                        combined.IsCommercialUseRightFiltered = combined.IsCommercialUseRightFiltered && threadSearchResponse.IsCommercialUseRightFiltered;

                        List<int> facetCount = threadSearchResponse.FacetCountFiltered.ToList();
                        facetCount.ForEach(f => { if (!facetCountFiltered.Contains(f)) facetCountFiltered.Add(f); });

                        List<bool> portraitOrientation = threadSearchResponse.PortraitOrientationFiltered.ToList();
                        portraitOrientation.ForEach(p => { if (!portraitOrientationFiltered.Contains(p)) portraitOrientationFiltered.Add(p); });
                    }

                    List<KeyValuePair<string, Guid>> categoryNameIdMapping = threadSearchResponse.CategoryNameIdMapping;
                    List<KeyValuePair<string, Guid>> subcategoryNameIdMapping = threadSearchResponse.SubcategoryNameIdMapping;
                    Dictionary<string, List<string>> categorySubcategoryNameMapping = threadSearchResponse.CategorySubcategoryNameMapping;
                    List<KeyValuePair<string, Guid>> paperstockNameIdMapping = threadSearchResponse.PaperstockNameIdMapping;
                    List<KeyValuePair<string, Guid>> projectLayoutNameIdMapping = threadSearchResponse.ProjectLayoutNameIdMapping;

                    // Category data is merged only when all three category structures are present.
                    // KeyValuePair equality compares both name and Guid, so one name with two
                    // Guids yields two entries.
                    if (!(categoryNameIdMapping == null || subcategoryNameIdMapping == null || categorySubcategoryNameMapping == null))
                    {
                        // add categories & subcategories (need to handle when local AND online)
                        foreach (KeyValuePair<string, Guid> kvp in categoryNameIdMapping)
                        {
                            if (!combined.CategoryNameIdMapping.Contains(kvp))
                                combined.CategoryNameIdMapping.Add(kvp);
                        }

                        foreach (KeyValuePair<string, Guid> kvp in subcategoryNameIdMapping)
                        {
                            if (!combined.SubcategoryNameIdMapping.Contains(kvp))
                                combined.SubcategoryNameIdMapping.Add(kvp);
                        }

                        // Subcategory names are merged per category key, with each name added
                        // once.
                        foreach (string key in categorySubcategoryNameMapping.Keys)
                        {
                            if (!combined.CategorySubcategoryNameMapping.ContainsKey(key))
                                combined.CategorySubcategoryNameMapping.Add(key, new List<string>());

                            foreach (string subcat in categorySubcategoryNameMapping[key])
                            {
                                if (!combined.CategorySubcategoryNameMapping[key].Contains(subcat))
                                    combined.CategorySubcategoryNameMapping[key].Add(subcat);
                            }
                        }
                    }

                    // Paperstock and layout mappings are merged on their own, whatever the
                    // category data holds.
                    if (paperstockNameIdMapping != null)
                    {
                        foreach (KeyValuePair<string, Guid> kvp in paperstockNameIdMapping)
                        {
                            if (!combined.PaperstockNameIdMapping.Contains(kvp))
                                combined.PaperstockNameIdMapping.Add(kvp);
                        }
                    }

                    if (projectLayoutNameIdMapping != null)
                    {
                        foreach (KeyValuePair<string, Guid> kvp in projectLayoutNameIdMapping)
                        {
                            if (!combined.ProjectLayoutNameIdMapping.Contains(kvp))
                                combined.ProjectLayoutNameIdMapping.Add(kvp);
                        }
                    }
                }
            }

            // filter attributes
            combined.PortraitOrientationFiltered = portraitOrientationFiltered.ToArray();
            combined.FacetCountFiltered = facetCountFiltered.ToArray();

            // Favorites are marked here without tagging any item as coming from the user
            // repository.
            RegisterFavorites(combined, false);

            SearchRequest.ThumbnailManager.LoadThumbnailsAsync(Dispatcher, combined);
            return combined;
        }

        /// <summary>
        /// True only after WaitForCompletion has computed a nonzero combined size that
        /// ConfigureSearch has not since reset.
        /// </summary>
        private bool HasCachedResults()
        {
            return CombinedResultSetSize > 0 && CachedResultSetSizes != null;
        }

        /// <summary>
        /// Two requests count as the same search exactly when their ToString texts are equal.
        /// </summary>
        private bool CacheMatchesSearch()
        {
            String currentSearch = SearchRequest.ToString();

            return CachedSearch == currentSearch;
        }

        /// <summary>
        /// Maps the global window onto this slot's own range, treating the cached slot sizes as
        /// laid end to end in slot order. A count of 0 tells ExecuteSearch to skip the slot.
        /// </summary>
        private void TranslateSearchRequestRange(int threadId, out UInt32 start, out UInt32 count)
        {
            UInt32 searchRequestRangeStart = SearchRequest.Start;
            UInt32 searchRequestRangeCount = SearchRequest.Count;

            if (!HasCachedResults())
            {
                // this will be the first search (or cached results were cleared)
                // execute search request
                start = searchRequestRangeStart;
                count = searchRequestRangeCount;

                return;
            }

            // Combined result set size is known (cached results exist) 
            //   - execute as many "relevant" searches as possible
            //   - among the relevant searches, adjust search ranges accordingly

            if (searchRequestRangeStart > CombinedResultSetSize)
            {
                // The window starts past the whole combined set, so no slot has anything to
                // return.
                start = 0;
                count = 0;

                return;
            }


            // Offset of this slot's first item: the sum of the cached sizes of all earlier slots.
            UInt32 threadIdResultSetSizeOffportraitRange = 0;
            for (int i = 0; i < threadId; i++)
                threadIdResultSetSizeOffportraitRange += CachedResultSetSizes[i];


            // The window starts inside this slot. With sizes [0, 30, 50], slot 2 has offset 30, so
            // Start 40 and Count 20 give start 10, maxCount 40 and count 20.
            if ((searchRequestRangeStart >= threadIdResultSetSizeOffportraitRange) &&
                (searchRequestRangeStart < threadIdResultSetSizeOffportraitRange + CachedResultSetSizes[threadId]))
            {
                start = searchRequestRangeStart - threadIdResultSetSizeOffportraitRange;
                UInt32 maxCount = CachedResultSetSizes[threadId] - start;
                count = Math.Min(searchRequestRangeCount, maxCount);
            }
            else if ((searchRequestRangeStart < threadIdResultSetSizeOffportraitRange) &&
                     (searchRequestRangeStart + searchRequestRangeCount >= threadIdResultSetSizeOffportraitRange))
            {
                // The window starts before this slot but reaches into it. Start 20 and Count 20
                // against offset 30 give start 0 and count 20 − (30 − 20) = 10.
                start = 0;
                count = searchRequestRangeCount - (threadIdResultSetSizeOffportraitRange - searchRequestRangeStart);
            }
            else
            {
                start = count = 0;
            }
        }

        /// <summary>
        /// Must run before ExecuteSearch. It records the start time, reloads favorites and resets
        /// the size cache unless cached sizes for the same request text already exist.
        /// </summary>
        public void ConfigureSearch(SearchRequest searchRequest)
        {
            Ticks = DateTime.Now.Ticks;

            // A request that is itself canceled leaves the previous Canceled value in place.
            if (!searchRequest.Canceled)
                Canceled = false;

            SearchRequest = searchRequest;

            bool filterByFavoritesOnly = (SearchRequest.FilterBy == SearchRequest.EnumFilterCriteria.Favorite);

            Favorites = Local.LocalSearchSupport.GetUserMetadataFavorites();
            
            SearchRequest.Favorites = Favorites;

            // When filtering by favorites only, the favorites list doubles as the asset filter.
            if (filterByFavoritesOnly)
                SearchRequest.AssetsFilter = Favorites;

            // The combined size is reset when no cached total exists or the request text changed.
            // Per-slot sizes are replaced only when the text changed, so rerunning the same text
            // keeps its earlier sizes for the workers.
            if (!HasCachedResults() || !CacheMatchesSearch())
            {
                CombinedResultSetSize = 0;

                if (!CacheMatchesSearch())
                    CachedResultSetSizes = new UInt32[SEARCH_THREADS];

                CachedSearch = searchRequest.ToString();
            }
        }

        public void ExecuteSearch(SearchRequest.EnumTargetRepository targetRepository, ThreadIdentifier threadId)
        {
             if (Canceled)
             {
                // if the request is canceled we should not execute the search, but we still 'pretend' to do so (via below)
                // so that callers of this method do not freeze (waiting on ResetEvents signal)...  it is as if the search
                // thread finishes it's execution before it begins
                // NOTE: Passing the 'target repository' is always specified by the local repository, so be
                //       careful which responses you pass 'cancelled' back from (only pass back online as cancelled if
                //       online was specified)
                if ((ThreadIdentifier.Local == threadId) || (threadId == ThreadIdentifier.User))
                {
                    if (SearchResponses[(int)threadId] != null)
                        SearchResponses[(int)threadId].LocalStatus = EnumSearchResultStatus.Canceled;
                    else
                        DataModelSupport.SLogErrorLine(this, "null search response on cancelled event");
                }
                else if (ThreadIdentifier.Online == threadId)
                {
                    if (SearchResponses[(int)threadId] != null)
                        SearchResponses[(int)threadId].OnlineStatus = EnumSearchResultStatus.Canceled;
                    else
                        DataModelSupport.SLogErrorLine(this, "null search response on cancelled event");
                }
            }
            else
            {
                uint start;
                uint count;

                TranslateSearchRequestRange((int)threadId, out start, out count);

                // The user slot is always queued, even for an empty translated range. Other slots
                // run only when their range is non-empty.
                if (threadId == ThreadIdentifier.User || count > 0)
                {
                    // The SearchThread constructor resets this slot's event before the work is
                    // queued, so WaitForCompletion cannot pass the slot before its worker signals.
                    SearchThread searchThread = new SearchThread(this, SearchRequest, targetRepository, threadId, start, count);

                    ThreadPool.QueueUserWorkItem(new WaitCallback(SearchThread.DoWork), searchThread);
                }
                else
                {
                    // no search across this thread, because we know it has zero results
                    SearchResponses[(int)threadId].ExecutionMillisecondsServer = 0;
                    SearchResponses[(int)threadId].ExecutionMillisecondsTotal = 0;
                }
            }
        }


        /// <summary>
        /// WaitHandle.WaitAll over several handles throws on an STA thread. Running it on a new
        /// thread and joining that thread lets STA callers, such as a Dispatcher thread, block
        /// until all slots finish. Nothing waits once the search is canceled.
        /// </summary>
        public void WaitForCompletion()
        {
            if (!Canceled)
            {
                // Published before the wait starts so that Cancel can signal every event while
                // this thread is joined.
                Wait = new WaitAll(ResetEvents);

                ThreadStart threadStart = new ThreadStart(Wait.ThreadProc);


                Thread waitThread = new Thread(threadStart);
                waitThread.Start();
                waitThread.Join();

                // Cleared under the lock so that Cancel does not act on a wait that has already
                // ended.
                lock (_lockObj)
                    Wait = null;


                // Computed only when no total is known. It adds the cached sizes of the Local and
                // Online slots that hold a response, e.g. 30 + 50 = 80. The user slot is not
                // counted.
                if (CombinedResultSetSize == 0)
                {
                    CombinedResultSetSize = 0;

                    for (int i = 1; i < SEARCH_THREADS; i++)
                        if (SearchResponses[i] != null)
                            CombinedResultSetSize += CachedResultSetSizes[i];
                }
            }
        }

        #endregion Public Methods


        #region Parallel "Structures"
        /// <summary>
        /// One queued search for one slot, holding that slot's translated start and count.
        /// </summary>
        public class SearchThread
        {
            private ParallelSearch _parallelSearch;
            private SearchRequest _searchRequest;
            private SearchRequest.EnumTargetRepository _targetRepository;
            private ThreadIdentifier _threadId;
            private UInt32 _start;
            private UInt32 _count;

            public SearchThread(ParallelSearch parallelSearch, SearchRequest searchRequest, SearchRequest.EnumTargetRepository targetRepository, ThreadIdentifier threadId, UInt32 start, UInt32 count)
            {
                _parallelSearch = parallelSearch;
                _searchRequest = searchRequest;
                _targetRepository = targetRepository;
                _threadId = threadId;
                _start = start;
                _count = count;

                // Resets the slot's event so that a waiter blocks until ThreadProc sets it.
                _parallelSearch.ResetEvents[(int)_threadId].Reset();
            }


            /// <summary>
            /// Thread-pool entry point. Any state object other than a SearchThread is ignored.
            /// </summary>
            public static void DoWork(Object o)
            {
                SearchThread searchWorker = o as SearchThread;

                if (searchWorker != null)
                    searchWorker.ThreadProc();
            }

            public void ThreadProc()
            {
                // 1. perform search
                // 2. set appropriate ResetEvent
                SearchResponse searchResponse = null;
                DateTime start = DateTime.Now;
                long searchExecutionTicksTotal;

                
                searchExecutionTicksTotal = start.Ticks;

                try
                {
                    // The User and Local slots query local data under different source tags.
                    // Online queries local data tagged Online when DbFactory.Metadata exists and
                    // the session validates, and reports a session failure when the session does
                    // not validate. Without DbFactory.Metadata it calls the online server.
                    switch (_threadId)
                    {
                        case ThreadIdentifier.User:
                            if (_searchRequest is ArtGallerySearchRequest)
                                searchResponse = Local.LocalSearchSupport.GetArtListByKeywords(_searchRequest, SearchResponseItem.EnumSourceRepository.User,
                                    _parallelSearch.Dispatcher, _parallelSearch.CachedResultSetSizes[(int)ThreadIdentifier.User], _start, _count);
                            else if (_searchRequest is ProjectGallerySearchRequest)
                                searchResponse = Local.LocalSearchSupport.GetProjectListByKeywords(_searchRequest, SearchResponseItem.EnumSourceRepository.User,
                                    _parallelSearch.Dispatcher, _parallelSearch.CachedResultSetSizes[(int)ThreadIdentifier.User], _start, _count);
                            break;

                        case ThreadIdentifier.Local:
                            if (_searchRequest is ArtGallerySearchRequest)
                                searchResponse = Local.LocalSearchSupport.GetArtListByKeywords(_searchRequest, SearchResponseItem.EnumSourceRepository.PrintShop_Local,
                                    _parallelSearch.Dispatcher, _parallelSearch.CachedResultSetSizes[(int)ThreadIdentifier.Local], _start, _count);
                            else if (_searchRequest is ProjectGallerySearchRequest)
                                searchResponse = Local.LocalSearchSupport.GetProjectListByKeywords(_searchRequest, SearchResponseItem.EnumSourceRepository.PrintShop_Local,
                                    _parallelSearch.Dispatcher, _parallelSearch.CachedResultSetSizes[(int)ThreadIdentifier.Local], _start, _count);
                            break;

                        case ThreadIdentifier.Online:
                            if (_searchRequest is ArtGallerySearchRequest)
                            {
                                if (DbFactory.Metadata != null)
                                {
                                    if (Online.SessionManager.ValidateSession())
                                    {
                                        searchResponse = Local.LocalSearchSupport.GetArtListByKeywords(_searchRequest, SearchResponseItem.EnumSourceRepository.PrintShop_Online,
                                            _parallelSearch.Dispatcher, _parallelSearch.CachedResultSetSizes[(int) ThreadIdentifier.Online], _start, _count);

                                        // Throws if the local call returns null; this slot's event is
                                        // still set afterwards.
                                        searchResponse.OnlineStatus = EnumSearchResultStatus.Succeeded;
                                    }
                                    else
                                    {
                                        // A failed session still yields a response, carrying the
                                        // session manager's status message as its exception.
                                        searchResponse = new SearchResponse(_searchRequest);
                                        searchResponse.OnlineStatus = EnumSearchResultStatus.ErrorOnlineServer_SessionFailure;
                                        searchResponse.Exception = new Exception(Online.SessionManager.Instance.StatusMessage);
                                    }
                                }
                                else
                                {
                                    searchResponse = Online.OnlineServerSupport.GetArtListByKeywords(_searchRequest,
                                        _parallelSearch.Dispatcher, _start, _count);
                                }
                            }
                            else if (_searchRequest is ProjectGallerySearchRequest)
                            {
                                if (DbFactory.Metadata != null)
                                {
                                    if (Online.SessionManager.ValidateSession())
                                    {
                                        searchResponse = Local.LocalSearchSupport.GetProjectListByKeywords(_searchRequest, SearchResponseItem.EnumSourceRepository.PrintShop_Online,
                                            _parallelSearch.Dispatcher, _parallelSearch.CachedResultSetSizes[(int)ThreadIdentifier.Online], _start, _count);

                                        searchResponse.OnlineStatus = EnumSearchResultStatus.Succeeded;
                                    }
                                    else
                                    {
                                        searchResponse = new SearchResponse(_searchRequest);
                                        searchResponse.OnlineStatus = EnumSearchResultStatus.ErrorOnlineServer_SessionFailure;
                                        searchResponse.Exception = new Exception(Online.SessionManager.Instance.StatusMessage);
                                    }
                                }
                                else
                                {
                                    searchResponse = Online.OnlineServerSupport.GetProjectListByKeywords(_searchRequest, _parallelSearch.Dispatcher, _start, _count);
                                }
                            }
                            break;
                    }

                    // The variable held start ticks and now holds elapsed milliseconds.
                    searchExecutionTicksTotal = (DateTime.Now.Ticks - searchExecutionTicksTotal) / TimeSpan.TicksPerMillisecond;

                    // When no response was produced, for example for a request that is neither an
                    // art nor a project search, the slot keeps its previous response and cached
                    // size.
                    if (searchResponse != null)
                    {
                        searchResponse.ExecutionMillisecondsTotal = searchExecutionTicksTotal;
                        _parallelSearch.SearchResponses[(int)_threadId] = searchResponse;
                        // Records this slot's total so that the next page's range translation can
                        // use it.
                        _parallelSearch.CachedResultSetSizes[(int)_threadId] = searchResponse.ResultSetTotalSize;
                    }
                }
                catch (Exception ex)
                {
                    // The exception is logged and swallowed. The slot keeps whatever it held
                    // before.
                    DataModelSupport.SLogErrorLine(_parallelSearch, ex.ToString());
                }
                finally
                {
                    // Must be reached, or WaitAll blocks forever, so it runs even when the search
                    // throws.
                    if (_parallelSearch != null && _parallelSearch.ResetEvents != null)
                        _parallelSearch.ResetEvents[(int)_threadId].Set();
                }
            }
        }

        /// <summary>
        /// Wraps the same event array that ParallelSearch.ResetEvents holds, so SetAll and Dispose
        /// act on the shared events.
        /// </summary>
        public class WaitAll : IDisposable
        {
            private ManualResetEvent[] _resetEvents;

            public WaitAll(ManualResetEvent[] r)
            {
                _resetEvents = r;
            }

            /// <summary>
            /// Signals every slot, which releases a pending ThreadProc at once.
            /// </summary>
            internal void SetAll()
            {
                for (int i = 0; i < _resetEvents.Length; i++)
                    _resetEvents[i].Set();
            }

            /// <summary>
            /// Blocks until every slot's event is signaled.
            /// </summary>
            public void ThreadProc()
            {
                WaitHandle.WaitAll(_resetEvents);
            }

            #region IDisposable Members

            /// <summary>
            /// These are the same event objects that ParallelSearch.Dispose disposes.
            /// </summary>
            public void Dispose()
            {
                if (_resetEvents != null)
                    foreach (ManualResetEvent resetEvent in _resetEvents)
                        resetEvent.Dispose();
                _resetEvents = null;
            }

            #endregion IDisposable Members
        }
        #endregion Parallel "Structures"
    }
}
