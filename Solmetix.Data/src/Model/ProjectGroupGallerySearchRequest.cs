/*
 * Runs a gallery search for project-group assets against local template databases and turns each
 * matching Assets row into a ProjectGroupSearchResponseItem. Submit searches only when the single
 * target repository is EnumTargetRepository.PrintShop: it gathers whichever of the three DbFactory
 * template databases exist, queries each in turn through GetProjectGroupItems, and starts
 * thumbnail loading on the application dispatcher. Any other target list yields a response marked
 * InvalidArgument. SubmitAsync hands this request to a SubmitSearchAsyncClient and forwards a
 * completion to OnSearchCompleted only when its user state matches the latest AsyncRequestId.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;

using Solmetix.Common.Utilities;
using Solmetix.Data.Model.EventArguments;

using AsyncGen;

namespace Solmetix.Data.Model
{
    public class ProjectGroupGallerySearchRequest : SearchRequest 
    {
        internal override void SubmitAsync()
        {
            var client = new SubmitSearchAsyncClient(this);
            client.SearchCompleted +=
                new AsyncGen.AsyncCompletedEventHandler<SearchResponse>(submitSearchAsyncClient_SearchCompleted);
            client.SearchProgressChanged +=
                new AsyncGen.ProgressChangedEventHandler<string>(submitSearchAsyncClient_SearchProgressChanged);
            // The id passed to SubmitAsync is what the completion handler compares with
            // args.UserState; a newer submission replaces it, so late completions of older
            // submissions no longer match and are ignored.
            this.AsyncRequestId = Guid.NewGuid();
            client.SubmitAsync(AsyncRequestId);
        }

        public ProjectGroupGallerySearchRequest(SearchRequest.EnumTargetRepository location)
            : base(location)
        {
        }

        /// <summary>
        /// Merge the results of multiple independent queries
        /// </summary>
        /// <param name="resultSets">List of query responses</param>
        /// <returns>the merged response</returns>
        protected override SearchResponse MergeResults(List<SearchResponse> resultSets)
        {
            throw new NotImplementedException("Merging result sets when searching multiple targets isn'thread implemented yet");
        }


        //
        // Submit the query (asynchronous)
        //
        private void submitSearchAsyncClient_SearchProgressChanged(object sender, ProgressChangedEventArgs<string> args)
        {
        }

        //
        // Asynchronous search completed event handler
        //
        void submitSearchAsyncClient_SearchCompleted(object sender, AsyncGen.AsyncCompletedEventArgs<SearchResponse> args)
        {
           
            // The cast requires UserState to be a boxed Guid, or it throws; a completion whose
            // state differs from the current AsyncRequestId raises nothing.
            if ((Guid)args.UserState == AsyncRequestId)
            {
                SearchCompletedEventArgs ea = new SearchCompletedEventArgs(args.Output);
                OnSearchCompleted(ea);
            }
        }


        public override SearchResponse Submit(object userState, ISubmitSearchAsyncCallback callback)
        {
            // Both arguments are ignored; this runs the same synchronous search as the
            // parameterless Submit.
            return Submit();
        }

        internal override SearchResponse Submit()
        {
            // Every submit clears the cancel flag and starts a new, empty list of response
            // handles.
            this.Canceled = false;
            this.ResponseHandles = new List<Guid>();
            SearchResponse response;
            // The database search is attempted only for exactly one target; zero or several
            // targets, or one target other than PrintShop, fall through to the InvalidArgument
            // response below.
            if (1 == TargetRepositories.Count)
            {
                SearchRequest.EnumTargetRepository repo = TargetRepositories[0];
                if (SearchRequest.EnumTargetRepository.PrintShop == repo)
                {
                    // Each template database is included only if DbFactory exposes it; if none are
                    // present, GetProjectGroupItems returns ErrorIndeterminate.
                    var dbList = new List<Database>();
                    if (null != DbFactory.ProjectTemplatesPro)
                    {
                        dbList.Add(DbFactory.ProjectTemplatesPro);
                    }
                    if (null != DbFactory.ProjectTemplatesDeluxe)
                    {
                        dbList.Add(DbFactory.ProjectTemplatesDeluxe);
                    }
                    if (null != DbFactory.ProjectTemplatesStandard)
                    {
                        dbList.Add(DbFactory.ProjectTemplatesStandard);
                    }
                    response = GetProjectGroupItems(dbList);

                    // Thumbnail loading is started on the current application's dispatcher after
                    // the response is built, and the response is returned without waiting for it.
                    ThumbnailManager.LoadThumbnailsAsync(Application.Current.Dispatcher, response);
                    return response;
                }
            }

            // The fallback response echoes the requested start index but carries no items.
            response = new SearchResponse(this);
            response.RangeStartIndex = this.Start;

            response.LocalStatus = EnumSearchResultStatus.InvalidArgument;

            return response;
        }

        /// <summary>
        /// Returns a list of themes (Templates or Projects)
        /// </summary>
        private SearchResponse GetProjectGroupItems(List<Database> dbList)
        {
            SearchResponse response = new SearchResponse(this);

            if ((null == dbList) || (0 == dbList.Count))
            {
                response.LocalStatus = EnumSearchResultStatus.ErrorIndeterminate;
                return response;
            }

            // The inner query matches the first entry of AssetTypes, plus the second when there
            // are two or more; any further entries are not used. AssetTypes must hold at least one
            // entry, or the index throws. With two types whose values are a and b the text ends in
            // 'aType IN ( a, b )'.
            string types = "SELECT aId FROM Assets WHERE aType IN ( " + (long)AssetTypes[0];
            if (1 < AssetTypes.Count)
            {
                types += ", " + (long)AssetTypes[1];
            }
            types += " )";

            string optClassification;
            // An empty classification adds no filter; otherwise a row must also have an
            // AssetTextAttrs entry whose value equals the classification Guid's string form.
            if (Guid.Empty == ProjectClassification)
            {
                optClassification = string.Empty;
            }
            else
            {
                optClassification = " AND aId IN " +
                    "( SELECT ataAsset FROM AssetTextAttrs" +
                    " WHERE ataKey = " + 446L +
                    " AND ataValue = '" + ProjectClassification.ToString() + @"' )";
            }
            // Counts start at zero and grow by each database's row count, so two databases
            // returning 3 and 5 rows report a total of 8 with range 0 to 8.
            response.ResultSetTotalSize = 0;
            response.RangeStartIndex = 0;
            response.RangeEndIndex = 0;
            List<List<Object>> llo;

            foreach (Database db in dbList)
            {
                // The type and classification conditions are nested as a subquery on aId; each row
                // comes back as aId, aAsset, aType, aFriendly in that order, which the casts below
                // depend on.
                db.FetchList("SELECT aId, aAsset, aType, aFriendly FROM Assets" +
                                " WHERE aId IN ( " + types + optClassification + " );", out llo);


                if (null != llo && 0 < llo.Count)
                {
                    response.ResultSetTotalSize += (uint)llo.Count;
                    response.RangeEndIndex += (uint)llo.Count;
                    foreach (List<Object> theList in llo)
                    {
                        // Column 0 is the numeric row id used for the graph and attribute lookups,
                        // while column 1 is the asset Guid reported to callers; aType arrives as a
                        // long and is narrowed to int before the enum cast.
                        long litID = (long)theList[0];

                        ProjectGroupSearchResponseItem item = new ProjectGroupSearchResponseItem();
                        item.Id = (Guid)theList[1];
                        item.AssetType = (EnumAssetType)(int)(long)theList[2];
                        item.Metadata.FriendlyName = theList[3] as string;

                        item.SourceRepository = SearchResponseItem.EnumSourceRepository.PrintShop_Local;
                        EnumAssetType forCollectionType;
                        // Only ProjectSet and TemplateGroup items have a matching collection type;
                        // any other type searches for a parent of type Invalid.
                        if (EnumAssetType.ProjectSet == item.AssetType)
                        {
                            forCollectionType = EnumAssetType.ProjectSetCollection;
                        }
                        else if (EnumAssetType.TemplateGroup == item.AssetType)
                        {
                            forCollectionType = EnumAssetType.TemplateGroupCollection;
                        }
                        else
                        {
                            forCollectionType = EnumAssetType.Invalid;
                        }
                        // Finds the asset Guid of the parent that a GraphArc links to this row and
                        // whose type is the chosen collection type.
                        item.Metadata.Collection = db.getGuidValue("SELECT aAsset FROM Assets WHERE aId IN " +
                            "(SELECT gaFrom FROM GraphArc WHERE gaTo = " + litID + " ) AND aType = " + (int)forCollectionType + ";");

                        // When the search was filtered by classification, every row already has
                        // that value, so it is copied instead of read; otherwise the row's
                        // attribute is read and parsed, giving Guid.Empty for missing or malformed
                        // text.
                        if (Guid.Empty != ProjectClassification)
                        {
                            item.ProjectClassification = ProjectClassification;
                        }
                        else
                        {
                            string s = SearchService.GetAssetStringAttribute(db, (int)litID,
                                EnumAssetAttr.ProjectClassificationGuid);
                            item.ProjectClassification = DataModelSupport.GuidFromString(s);
                        }
                        item.Description = SearchService.GetAssetStringAttribute(db, (int)litID,
                            EnumAssetAttr.Description);

                        response.Items.Add(item);
                    }
                }
            }
            // Succeeded is set even when no database returned rows; the response then simply holds
            // no items.
            response.LocalStatus = EnumSearchResultStatus.Succeeded;
            return response;
        }
    }
}
