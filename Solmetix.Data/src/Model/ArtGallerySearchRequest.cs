/*
 * Runs a gallery search against one target repository, either synchronously through a
 * ParallelSearch worker or asynchronously through a SubmitSearchAsyncClient that reports back
 * through events. The synchronous path checks the target, creates a ParallelSearch on first use
 * and reuses it, and for PrintShop runs a local and an online search and combines them. The
 * asynchronous path tags each request with a new AsyncRequestId, and the completion handler
 * forwards only results carrying that id.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.ComponentModel;
using AsyncGen;
using Solmetix.Data.Model.EventArguments;

namespace Solmetix.Data.Model
{
    public class ArtGallerySearchRequest : SearchRequest
    {
        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="location">desired target repositories to be search</param>
        public ArtGallerySearchRequest(EnumTargetRepository location) : base (location)
        {

        }
        /// <summary>
        /// Combine a list of search responses into one combined search response
        /// </summary>
        /// <param name="resultSets">List of results to be combined</param>
        /// <returns></returns>
        protected override SearchResponse MergeResults(List<SearchResponse> resultSets)
        {
            throw new NotImplementedException("Merging result sets when searching multiple targets isn't implemented yet");
        }
        /// <summary>
        /// Signifies progress has been made on a request
        /// </summary>
        private void submitSearchAsyncClient_SearchProgressChanged(object sender, AsyncGen.ProgressChangedEventArgs<string> args)
        {
            Guid taskId = (Guid)args.UserState;
            if (taskId == this.AsyncRequestId)
            {
            }
        }
        /// <summary>
        /// Call back function triggered when a request is completed
        /// </summary>
        private void submitSearchAsyncClient_SearchCompleted(object sender, AsyncGen.AsyncCompletedEventArgs<SearchResponse> args)
        {
            // UserState carries the Guid passed to SubmitAsync; a completion whose id differs from
            // the current AsyncRequestId came from an earlier request and is dropped.
            Guid taskId = (Guid)args.UserState;
            if (taskId == this.AsyncRequestId)
            {
                SearchCompletedEventArgs e = new SearchCompletedEventArgs(args.Output);

                OnSearchCompleted(e);
            }
        }

        /// <summary>
        /// asynchronous search request
        /// </summary> 
        internal override void SubmitAsync()
        {
            SubmitSearchAsyncClient submitSearchAsyncClient = new SubmitSearchAsyncClient(this);

            submitSearchAsyncClient.SearchCompleted += new AsyncCompletedEventHandler<SearchResponse>(submitSearchAsyncClient_SearchCompleted);
            submitSearchAsyncClient.SearchProgressChanged += new ProgressChangedEventHandler<string>(submitSearchAsyncClient_SearchProgressChanged);
            // The id is stored before the request starts so the completion handler has something
            // to match; a later SubmitAsync replaces it, and completions of the earlier request
            // then stop matching.
            AsyncRequestId = System.Guid.NewGuid();
            submitSearchAsyncClient.SubmitAsync(AsyncRequestId);
        }
        /// <summary>
        /// synchronous search request
        /// </summary> 
        public override SearchResponse Submit(object userState, ISubmitSearchAsyncCallback callback)
        {
            // Neither argument is used; this runs the same path as Submit().
            return Submit();
        }
        /// <summary>
        /// synchronous search request, continued
        /// </summary> 
        internal override SearchResponse Submit()
        {
            // Reset per-call state so an earlier cancellation or earlier response handles do not
            // carry into this run.
            Canceled = false;
            ResponseHandles = new List<Guid>();

            // Exactly one target is accepted; an empty list, a null list or two repositories all
            // fall through to the InvalidArgument response.
            if (TargetRepositories != null && 1 == TargetRepositories.Count)
            {
                EnumTargetRepository location = TargetRepositories[0];

                if (EnumTargetRepository.None != location)
                {
                    if (ParallelSearch == null)
                    {
                        // Reused by later Submit calls until Dispose clears it.
                        ParallelSearch = new ParallelSearch(Application.Current.Dispatcher);
                    }
                    ParallelSearch.ConfigureSearch(this);
                    // PrintShop is searched twice, on the Local and Online thread identifiers; any
                    // other repository uses the single User thread.
                    if (EnumTargetRepository.PrintShop == location)
                    {
                        ParallelSearch.ExecuteSearch(location, ParallelSearch.ThreadIdentifier.Local);
                        ParallelSearch.ExecuteSearch(EnumTargetRepository.PrintShop, ParallelSearch.ThreadIdentifier.Online);
                    }
                    else
                    {
                        ParallelSearch.ExecuteSearch(location, ParallelSearch.ThreadIdentifier.User);
                    }
                    ParallelSearch.WaitForCompletion();

                    // Only the PrintShop case merges two result sets; other targets return the
                    // User thread's results.
                    if (location == EnumTargetRepository.PrintShop)
                    {
                        return ParallelSearch.GetCombinedResponse();
                    }
                    return ParallelSearch.GetUserResults();
                }
            }
            // Reached when the target count is not one or the single target is None; the range
            // start echoes the request's Start.
            return new SearchResponse(this)
            {
                RangeStartIndex = this.Start,
                LocalStatus = EnumSearchResultStatus.InvalidArgument,
                OnlineStatus = EnumSearchResultStatus.InvalidArgument
            };
        }
        /// <summary>
        /// clean up
        /// </summary> 
        public override void Dispose()
        {
            if (ParallelSearch != null)
            {
                ParallelSearch.Dispose();
            }
            // Cleared so a Submit after Dispose builds a new ParallelSearch.
            ParallelSearch = null;
            
            base.Dispose();
        }
    }
}
