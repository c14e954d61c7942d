/*
 * Serves asset list requests by acting as its own asynchronous server. SubmitAsync hands this
 * object to a SubmitAssetRequestAsyncClient, which calls back into the explicit Submit, and Submit
 * fills an AssetRequestResponse through GetAssets. GetAssets picks a source from the first entry
 * of AssetTypes together with Location and AssetId: print shop assets come through
 * DataProvider._cs, and user assets come from DbFactory.UserData via SearchService. The completion
 * handler wraps the client's result in an AssetListRequestCompletedEventArgs and raises
 * AssetRequestCompleted. AssetTypes, Location, AssetId and Filter are shared state and must be set
 * before SubmitAsync, because Submit reads them only when it runs.
 */
using System;
using System.Collections.Generic;
using AsyncGen;
using Solmetix.PrintShop.SKUs;
using Solmetix.PrintShop.Resources;
using Solmetix.Data.Model.EventArguments;

namespace Solmetix.Data.Model
{
    public class ResponseHandler : IAsyncClient, ISubmitAssetRequestAsync
    {
        #region Events

        public event EventHandler<AssetListRequestCompletedEventArgs> AssetRequestCompleted;

        #endregion

        #region Properties

        /// <summary>
        /// Only element 0 is read, so GetAssets needs at least one entry, and on an empty list the
        /// indexer throws.
        /// </summary>
        public List<EnumAssetType> AssetTypes { get; set; }

        /// <summary>
        /// Read only by the user database print alignment search.
        /// </summary>
        public string Filter { get; set; }

        public SearchRequest.EnumTargetRepository Location { get; set; }

        public Guid AssetId { get; set; }

        /// <summary>
        /// Set afresh by each SubmitAsync call; any callback carrying a different id is ignored.
        /// </summary>
        public Guid AsyncRequestId { get; set; }

        #endregion

        #region Methods

        /// <summary>
        /// Result is set to SUCCESS before the lookup and GetAssets never changes it, so an
        /// exception inside GetAssets leaves this call instead of showing up in Result.
        /// </summary>
        AssetRequestResponse ISubmitAssetRequestAsync.Submit(object userState, ISubmitAssetRequestAsyncCallback callback)
        {
            AssetRequestResponse response = new AssetRequestResponse();
            response.Result = ErrorCode.SUCCESS;
            GetAssets(response);

            return response;
        }

        internal void SubmitAsync()
        {
            // The handler passes itself as the server, so the client's worker ends up calling the
            // explicit Submit above.
            SubmitAssetRequestAsyncClient client = new SubmitAssetRequestAsyncClient(this);
            client.AssetRequestCompleted += new AsyncCompletedEventHandler<AssetRequestResponse>(submitAssetRequestAsyncClient_AssetRequestCompleted);
            client.AssetRequestProgressChanged += new ProgressChangedEventHandler<string>(submitAssetRequestAsyncClient_AssetRequestProgressChanged);
            // Each call gets a new id. If SubmitAsync runs again before an earlier request
            // finishes, that earlier completion no longer matches and is dropped, so only the
            // newest request raises AssetRequestCompleted.
            AsyncRequestId = Guid.NewGuid();
            client.SubmitAsync(AsyncRequestId);
        }

        protected virtual void OnAssetRequestCompleted(AssetListRequestCompletedEventArgs e)
        {
            // Copying the delegate to a local before the null test means a listener that
            // unsubscribes between the test and the call cannot cause a null invocation.
            EventHandler<AssetListRequestCompletedEventArgs> handler = AssetRequestCompleted;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        #region Helper

        private void submitAssetRequestAsyncClient_AssetRequestProgressChanged(object sender, ProgressChangedEventArgs<string> args)
        {
            // The cast expects UserState to be a Guid, which holds because SubmitAsync passes
            // AsyncRequestId as the state.
            if ((Guid)args.UserState == AsyncRequestId)
            {
                // progress is not passed on to listeners
            }
        }

        private void submitAssetRequestAsyncClient_AssetRequestCompleted(object sender, AsyncCompletedEventArgs<AssetRequestResponse> args)
        {
            if ((Guid)args.UserState == AsyncRequestId)
            {
                // Output throws after a failed or cancelled request, so that completes with a
                // response holding the failure and no assets.
                AssetListRequestCompletedEventArgs e = new AssetListRequestCompletedEventArgs((null == args.Error && !args.Cancelled) ? args.Output
                    : new AssetRequestResponse { Result = args.Cancelled ? ErrorCode.Cancel : ErrorCode.Internal_UnexpectedException });
                OnAssetRequestCompleted(e);
            }
        }

        /// <summary>
        /// Fills response.Assets by asset type. A type with no case here, and Paperstock with a
        /// Location other than PrintShop or User, leave Assets as the response was created, while
        /// PrintAlignment outside User sets it to null. Most print shop branches fall back to an
        /// empty list when DataProvider._cs is null.
        /// </summary>
        private void GetAssets(AssetRequestResponse response)
        {
            switch (AssetTypes[0])
            {
                // These three types always come from the print shop source, whatever Location
                // holds.
                case EnumAssetType.HeadlineText:
                case EnumAssetType.ProjectClassification:
                case EnumAssetType.SolidColorPalette:
                    if (DataProvider._cs != null)
                    {
                        response.Assets = DataProvider._cs.GetAssets(AssetTypes[0]);
                    }
                    else
                    {
                        response.Assets = new List<Asset>();
                    }
                    break;
                case EnumAssetType.Paperstock:
                    if (SearchRequest.EnumTargetRepository.PrintShop == Location)
                    {
                        if (DataProvider._cs != null)
                        {
                            response.Assets = DataProvider._cs.GetAssets(AssetTypes[0]);
                        }
                        else
                        {
                            response.Assets = new List<Asset>();
                        }
                    }
                    else if (SearchRequest.EnumTargetRepository.User == Location)
                    {
                        response.Assets = SearchService.GetPaperStocks(DbFactory.UserData, AssetTypes[0]);
                    }
                    break;
                case EnumAssetType.Shape:
                    // shapes is a combination of user data (files) and print shop (database)
                    
                    if (DataProvider._cs != null)
                    {
                        response.Assets = DataProvider._cs.GetAssets(AssetTypes[0]);
                    }
                    else
                    {
                        response.Assets = new List<Asset>();
                    }

                    // User shapes are appended after the print shop ones, and if the print shop
                    // lookup returned null the user list becomes the result. Example: 3 print shop
                    // shapes and 2 file shapes give 5 assets, print shop shapes first.
                    if (null != DbFactory.UserData)
                    {
                        List<Asset> shapeAssets = SearchService.GetShapes(DbFactory.UserData);

                        if (null != shapeAssets)
                        {
                            if (null == response.Assets)
                            {
                                response.Assets = shapeAssets;
                            }
                            else
                            {
                                response.Assets.AddRange(shapeAssets);
                            }
                        }
                    }
                    break;
                // Project references, user profiles and user trays are read only from the user
                // database, whatever Location holds.
                case EnumAssetType.ProjectReference:
                    response.Assets = SearchService.GetProjectReferenceAssets(DbFactory.UserData);
                    break;
                case EnumAssetType.UserProfile:
                    response.Assets = SearchService.GetUserProfiles(DbFactory.UserData);
                    break;
                case EnumAssetType.UserTray:
                    response.Assets = SearchService.GetGenericNamedAssets(DbFactory.UserData, AssetTypes[0]);
                    break;
                case EnumAssetType.UserTrayItem:

                    response.Assets = SearchService.GetGenericNamedAssets(DbFactory.UserData, AssetTypes[0]);

                    // since this is a user tray item we have to go in and get the image friendly name
                    if (null != response.Assets)
                    {
                        // utiAsset refers to the list element itself, so every property set below
                        // changes the asset that is returned.
                        for (int i = 0; i < response.Assets.Count; i++)
                        {
                            UserTrayItemAsset utiAsset = response.Assets[i] as UserTrayItemAsset;

                            // GetImageAttributes takes an Asset by ref, so the item is passed
                            // through an Asset-typed variable, and utiAsset keeps pointing at the
                            // original object even if the call replaces dummy.
                            Asset dummy = utiAsset;
                            Database writeDb = DbFactory.UserData;
                            SearchService.GetImageAttributes(writeDb, ref dummy);

                            // now get the strings for the collection id and asset id and the friendly and file name
                            Int64 assetId = writeDb.getIntValue("SELECT aId FROM Assets WHERE aAsset = " + writeDb.sqlGuid(utiAsset.Id) + ";");

                            // The attribute lookups use the database row id found just above,
                            // narrowed to int, while the asset itself is identified by its Guid.
                            string idString = SearchService.GetAssetStringAttribute(writeDb, (int)assetId, EnumAssetAttr.UserTrayItemCollectionId);
                            // The ids are stored as strings and are turned back into Guids here.
                            utiAsset.CollectionAssetId = DataModelSupport.GuidFromString(idString);

                            idString = SearchService.GetAssetStringAttribute(writeDb, (int)assetId, EnumAssetAttr.UserTrayItemAssetId);
                            utiAsset.ImageAssetId = DataModelSupport.GuidFromString(idString);

                            utiAsset.ImgFriendlyName = SearchService.GetAssetStringAttribute(writeDb, (int)assetId, EnumAssetAttr.UserTrayItemImageName);
                            // The stored integer is cast directly to EnumAssetType.
                            utiAsset.ImageAssetType = (EnumAssetType)SearchService.getAssetIntAttribute(writeDb, (int)assetId, EnumAssetAttr.UserTrayItemAssetType);

                            string fav = SearchService.getFavorite(writeDb, utiAsset.ImageAssetId);
                            // Favorite is true only for the exact string "TRUE"; null, "true" or
                            // any other value gives false.
                            if ((null != fav) && ("TRUE" == fav))
                            {
                                utiAsset.Favorite = true;
                            }
                            else
                            {
                                utiAsset.Favorite = false;
                            }

                            utiAsset.RenderBlob = SearchService.GetBytes(writeDb, utiAsset.Id, true);

                            // extended attributes
                            SearchService.GetExtendedAttributes(writeDb, utiAsset.Id, utiAsset);
                        }
                    }
                    break;
                case EnumAssetType.ArtCollection:
                case EnumAssetType.ArtCategory:
                case EnumAssetType.ArtSubCategory:
                    // Print shop lookups list every asset of the type when AssetId is empty and
                    // otherwise list the children of AssetId; User goes to FindUserAssets, and any
                    // other Location gives an empty list.
                    if ( SearchRequest.EnumTargetRepository.PrintShop == Location)
                    {
                        if(Guid.Empty == AssetId)
                        {
                            if (DataProvider._cs != null)
                            {
                                response.Assets = DataProvider._cs.GetAssets(AssetTypes[0]);
                            }
                            else
                            {
                                response.Assets = new List<Asset>();
                            }
                        }
                        else
                        {
                            if (DataProvider._cs != null)
                            {
                                response.Assets = DataProvider._cs.GetGenericChildAssets(AssetId, AssetTypes[0]);
                            }
                            else
                            {
                                response.Assets = new List<Asset>();
                            }
                        }
                    }
                    else if (SearchRequest.EnumTargetRepository.User == Location)
                    {
                        FindUserAssets(response, AssetId);
                    }
                    else
                    {
                        response.Assets = new List<Asset>();
                    }
                    break;
                case EnumAssetType.PrintAlignment:
                    // Filter is used only here, and only for the user database.
                    if (SearchRequest.EnumTargetRepository.User == Location)
                    {
                        response.Assets = SearchService.GetPrintAlignment(DbFactory.UserData, AssetTypes[0], Filter);
                    }
                    else
                    {
                        response.Assets = null;
                    }
                    break;
                case EnumAssetType.ProjectCollection:
                case EnumAssetType.ProjectCategory:
                case EnumAssetType.ProjectSubCategory:
                    if (SearchRequest.EnumTargetRepository.PrintShop == Location)
                    {
                        // With no parent id, a collection and its lower levels are all requested
                        // by type alone.
                        if (Guid.Empty == AssetId)
                        {
                            if (EnumAssetType.ProjectCollection == AssetTypes[0])
                            {
                                if (DataProvider._cs != null)
                                {
                                    response.Assets = DataProvider._cs.GetAssets(AssetTypes[0]);
                                }
                                else
                                {
                                    response.Assets = new List<Asset>();
                                }
                            }
                            else
                            {
                                if (DataProvider._cs != null)
                                {
                                    response.Assets = DataProvider._cs.GetAssets(AssetTypes[0]);
                                }
                                else
                                {
                                    response.Assets = new List<Asset>();
                                }
                            }
                        }
                        else
                        {
                            if (DataProvider._cs != null)
                            {
                                response.Assets = DataProvider._cs.GetGenericChildAssets(AssetId, AssetTypes[0]);
                            }
                            else
                            {
                                response.Assets = new List<Asset>();
                            }
                        }
                    }
                    else if (SearchRequest.EnumTargetRepository.User == Location)
                    {
                        FindUserAssets(response, AssetId);
                    }
                    else
                    {
                        response.Assets = new List<Asset>();
                    }
                    break;
                // Super collections come from the print shop source, with no type or parent
                // passed.
                case EnumAssetType.ProjectSuperCollection:
                    if (DataProvider._cs != null)
                    {
                        response.Assets = DataProvider._cs.GetProjectSuperCollectionAssets();
                    }
                    else
                    {
                        response.Assets = new List<Asset>();
                    }
                    break;
            }

            return;
        }

        /// <summary>
        /// Adds user assets of type AssetTypes[0] to the response: top-level ones for an empty
        /// parent, otherwise the children of parent. It appends to an existing list, assigns when
        /// Assets is null, and leaves the response unchanged when the user database is absent or
        /// the search returns null.
        /// </summary>
        private void FindUserAssets(AssetRequestResponse response, Guid parent)
        {
            if (null != DbFactory.UserData)
            {
                List<Asset> assets;
                if (Guid.Empty == parent)
                {
                    assets = SearchService.GetGenericNamedAssets(DbFactory.UserData, AssetTypes[0]);
                }
                else
                {
                    assets = SearchService.GetGenericChildAssets(DbFactory.UserData, parent, AssetTypes[0]);
                }

                if (null != assets)
                {
                    if (null == response.Assets)
                    {
                        response.Assets = assets;
                    }
                    else
                    {
                        response.Assets.AddRange(assets);
                    }
                }
            }
        }

        #endregion

        #endregion
    }
}
