/*
 * Runs a project gallery search against exactly one target repository, synchronously through a
 * reused ParallelSearch worker or asynchronously through a SubmitSearchAsyncClient. For PrintShop
 * a local and an online search run in parallel and their results are combined; other repositories
 * run a single search. Each asynchronous request gets a new AsyncRequestId, and only completions
 * carrying that id are raised to listeners.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.ComponentModel;
using AsyncGen;
using Solmetix.Data.Model.EventArguments;

namespace Solmetix.Data.Model
{
    public class ProjectGallerySearchRequest : SearchRequest
    {
        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="location">desired target repositories to be search</param>
        public ProjectGallerySearchRequest(EnumTargetRepository location) : base (location)
        {

        }
        /// <summary>
        /// Combine a list of search responses into one combined search response
        /// </summary>
        /// <param name="resultSets">List of results to be combined</param>
        /// <returns></returns>
        protected override SearchResponse MergeResults(List<SearchResponse> resultSets)
        {
            throw new NotImplementedException("Merging result sets when searching multiple targets isn'thread implemented yet");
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
            // The Guid here is the one passed to SubmitAsync; completions from an earlier request
            // no longer match AsyncRequestId and are ignored.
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
            // Assigned before the request starts so the completion handler can compare against it;
            // a later call replaces it.
            AsyncRequestId = System.Guid.NewGuid();
            submitSearchAsyncClient.SubmitAsync(AsyncRequestId);
        }
        /// <summary>
        /// synchronous search request
        /// </summary> 
        public override SearchResponse Submit(object userState, ISubmitSearchAsyncCallback callback)
        {
            // Both arguments are unused; the request runs the parameterless synchronous path.
            return Submit();
        }
        /// <summary>
        /// synchronous search request, continued
        /// </summary> 
        internal override SearchResponse Submit()
        {
            // Reset per-call state so an earlier cancellation or earlier response handles do not
            // affect this run.
            Canceled = false;
            ResponseHandles = new List<Guid>();

            // Any count other than one, such as an empty list or two repositories, falls through
            // to the InvalidArgument response.
            if (TargetRepositories.Count == 1)
            {
                EnumTargetRepository location = TargetRepositories[0];

                if (EnumTargetRepository.None != location)
                {
                    if (ParallelSearch == null)
                    {
                        // Created once and kept for later Submit calls until Dispose clears it.
                        ParallelSearch = new ParallelSearch(Application.Current.Dispatcher);
                    }
                    ParallelSearch.ConfigureSearch(this);
                    // PrintShop starts two searches on the Local and Online identifiers; other
                    // repositories start only the User search.
                    if (EnumTargetRepository.PrintShop == location)
                    {
                        ParallelSearch.ExecuteSearch(location, ParallelSearch.ThreadIdentifier.Local);
                        ParallelSearch.ExecuteSearch(EnumTargetRepository.PrintShop, ParallelSearch.ThreadIdentifier.Online);
                    }
                    else
                    {
                        ParallelSearch.ExecuteSearch(location, ParallelSearch.ThreadIdentifier.User);
                    }
                    // Blocks until the started searches end, so the results read next are
                    // complete.
                    ParallelSearch.WaitForCompletion();

                    // PrintShop merges its local and online results; other targets return only the
                    // User results.
                    if (location == EnumTargetRepository.PrintShop)
                    {
                        return ParallelSearch.GetCombinedResponse();
                    }
                    return ParallelSearch.GetUserResults();
                }
            }
            // Returned for a target count other than one or a None target; both statuses mark the
            // input invalid.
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
            // Cleared so a later Submit builds a new worker.
            ParallelSearch = null;
            
            base.Dispose();
        }
    }
}
