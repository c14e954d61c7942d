namespace Solmetix.Data.Model
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Windows;
    using Solmetix.PrintShop.Resources;
    using Solmetix.PrintShop.SKUs;

    /// <summary>
    /// This class is intended to be used as the primary communication vehicle
    /// between end-user applications and this solution's Model interface.
    /// General usage would be to instantiate a SearchRequest object using
    /// a contract-defined constructor, invoke the DoSearch method,
    /// and then evaluate and/or present to a user the contents of the
    /// SearchResponse object that was made available to the subscribing
    /// SearchRequest.
    /// </summary>
    public class DataProvider
    {
        /// <summary>
        /// Contains a value indicating whether the Data Layer has been initialized
        /// </summary>
        internal static Boolean _dataLayerInitialized = false;

        /// <summary>
        /// Provides the Writing Service
        /// </summary>
        internal static WritingService _ws = null;

        /// <summary>
        /// Object that is used to lock when creating the Writing Service
        /// </summary>
        private static Object _lockObject = null;

        /// <summary>
        /// Provides the Caching Service
        /// </summary>
        internal static CachingService _cs = null;

        /// <summary>
        /// Initializes the Data Layer
        /// </summary>
        /// <returns>Value indicating success or appropriate error condition</returns>
        public static ErrorCode Init()
        {
            // Indicate to the secondary Init() methods that this Init() method is running
            _dataLayerInitialized = true;

            // create the lock object
            _lockObject = new Object();

            // successful just means no exceptions, no assurance PrintShop or Master are correctly foundat this time.
            ErrorCode r = ErrorCode.Success;

            // init the database factory--attaches to PrintShop and Master, checks PrintShop
            DbFactory.Init();

            // if DbFactory didn't open up a factory of databases, leave immediately.
            if (DbFactory.Master == null)
            {
                // Nothing returns here. The failure is kept in r, and the writer and cache setup
                // below are skipped because both test for Success.
                r = ErrorCode.DataLayer_InitDataLayerFailed;
            }
            else
            {
                // check to see we can actually perform reads on the Master database
                Boolean b = SearchService.CheckDbReadOperations(DbFactory.Master);
                if (!b)
                {
                    return ErrorCode.DataLayer_InitDataLayerFailed;
                }
            }

            // if DbFactory succeeded, and the writing service has not been initialized (Init() could
            // later be invoked more than once) then create the writing service (database writer) and
            // test to ensure a) the user database is available and b) that reads can be performed on it
            if (ErrorCode.Success == r && null == DataProvider._ws)
            {
                // The writer is assigned before the user database checks. If one of those checks
                // fails, a later Init call finds _ws non-null and skips the user database checks
                // entirely.
                DataProvider._ws = new WritingService();

                // verify that the user database was intialized already
                if (DbFactory.UserData == null)
                {
                    return ErrorCode.DataLayer_UserDatabaseRequired;
                }

                // now make sure a read query will work with what we're getting back from the factory
                Boolean b = SearchService.CheckDbReadOperations(DbFactory.UserData);
                if (!b)
                {
                    return ErrorCode.DataLayer_UserDatabaseRequired;
                }
            }

            // if there has not been a Caching Service created yet, create one now.
            if (ErrorCode.Success == r && null == DataProvider._cs)
            {
                // Both services are created at most once. Repeat calls reuse the existing
                // instances.
                DataProvider._cs = new CachingService();
            }

            return r;
        }

        /// <summary>
        /// Explicitly initiates search using the specifications given in the supplied SearchRequest
        /// </summary>
        /// <param name="searchRequest">The parameters of the search to be performed</param>
        /// <returns>Value indicating success or appropriate error condition</returns>
        public static ErrorCode DoSearch(SearchRequest searchRequest)
        {
            // A null request is logged and reported as invalid. A non-null one is queued, and
            // Success means only that it was submitted, not that results exist.
            if (null != searchRequest)
            {
                searchRequest.SubmitAsync();
                return ErrorCode.Success;
            }

            DataModelSupport.SLogErrorLine(String.Empty, "DataProvider.DoSearch: searchRequest should not be null");

            return ErrorCode.DataLayer_InvalidArguments;
        }

        /// <summary>
        /// Retrieves the full list of online assets (projects) from PrintShop_Online
        /// </summary>
        public static void GetOnlineAssetList(RequestOnlineAssetList request)
        {
            // There is no null check here, so a null request throws NullReferenceException.
            request.SubmitAsync();
        }

        /// <summary>
        /// Initiate retrieval of all assets of the type requested
        /// </summary>
        /// <param name="responseHandler">Contains parameters needed for retrieval of assets of the type requested.</param>
        /// <returns>Value indicating success or appropriate error condition</returns>
        public static ErrorCode GetAssetsOfType(ResponseHandler responseHandler)
        {
            if (null != responseHandler)
            {
                responseHandler.SubmitAsync();
                return ErrorCode.Success;
            }

            DataModelSupport.SLogErrorLine(String.Empty, "DataProvider.GetAssetsOfType: responseHandler should not be null");

            return ErrorCode.DataLayer_InvalidArguments;
        }

        /// <summary>
        /// Retrieve a single asset of the type requested
        /// </summary>
        /// <param name="responseHandler">Contains parameters needed for retrieval of a single asset.</param>
        /// <returns>Value indicating success or appropriate error condition</returns>
        public static ErrorCode GetSingleAsset(SingleAssetResponseHandler responseHandler)
        {
            if (null != responseHandler)
            {
                responseHandler.SubmitAsync();
                return ErrorCode.Success;
            }

            DataModelSupport.SLogErrorLine(String.Empty, "DataProvider.GetSingleAsset: responseHandler should not be null");

            return ErrorCode.DataLayer_InvalidArguments;
        }

        /// <summary>
        /// Retrieves a single asset given a ResponseHandler
        /// </summary>
        /// <param name="responseHandler">Contains parameters needed for retrieval of a single asset.</param>
        /// <returns>The asset, or null if it could not be retrieved</returns>
        public static Asset SynchronousGetSingleAsset(SingleAssetResponseHandler responseHandler)
        {
            if (null != responseHandler)
            {
                List<Asset> assets = responseHandler.GetAssets();

                // Only the first asset is returned, and any extra results are ignored. An empty or
                // null list is logged and gives null.
                if (null != assets && 1 <= assets.Count)
                {
                    return assets[0];
                }
                else
                {
                    DataModelSupport.SLogErrorLine(String.Empty, "DataProvider.SynchronousGetSingleAsset: unable to return assets");
                    return null;
                }
            }

            DataModelSupport.SLogErrorLine(String.Empty, "DataProvider.SynchronousGetSingleAsset: responseHandler should not be null");

            return null;
        }

        /// <summary>
        /// Retrieves a list of local assets from the given collection linked to by the asset heierarchy.
        /// </summary>
        public static List<Asset> SynchronousGetLocalAssetHierarchy(Guid collectionId, Guid assetId, EnumAssetType assetType)
        {
            List<EnumAssetType> types = new List<EnumAssetType>();
            types.Add(assetType);

            Database collectionDatabase;

            // The asset type picks which database is searched: shipped set and group databases,
            // the collection database for projects, or Master for classifications. Any other type
            // passes a null database to GetAsset.
            switch (assetType)
            {
                case EnumAssetType.ProjectSet:
                case EnumAssetType.TemplateGroup:
                case EnumAssetType.ProjectSetItem:
                case EnumAssetType.TemplateGroupItem:
                    collectionDatabase = DbFactory.GetShippedDatabaseFromAssetTypeAndCollectionId(assetType, collectionId);
                    break;
                case EnumAssetType.Project:
                    collectionDatabase = DbFactory.GetProjectCollection(collectionId, assetId);
                    break;
                case EnumAssetType.ProjectClassification:
                    collectionDatabase = DbFactory.Master;
                    break;
                default:
                    collectionDatabase = null;
                    break;
            }

            return SearchService.GetAsset(collectionDatabase, assetId, types);
        }

        /// <summary>
        /// Retrieves the assets binary data, if it has any, given an asset type, asset ID, asset collection ID and location.
        /// </summary>
        public static Byte[] SynchronousGetLocalAssetPayload(SearchRequest.EnumTargetRepository Location, Guid collectionId, Guid assetId, EnumAssetType eat)
        {
            return SearchService.GetPayload(Location, collectionId, assetId, eat);
        }

        /// <summary>
        /// Retrieves the default user art subcategory
        /// </summary>
        public static Guid SynchronousGetDefaultUserArtSubcategory()
        {
            // The fixed identifiers below are returned as literals and must match rows present in
            // the shipped databases.
            return new Guid("ed0c2b9c-2b0e-5b43-b08b-69b58ea41f5a");
        }

        /// <summary>
        /// Retrieves the default user project subcategory
        /// </summary>
        public static Guid SynchronousGetDefaultUserProjectSubcategory()
        {
            return new Guid("3996d431-5e65-4146-b864-0882d9ec4a5b");
        }

        /// <summary>
        /// Retrieves the pre-determined Stationery Set classification asset ID
        /// </summary>
        public static Guid SynchronousGetStationerySetClassificationAssetId()
        {
            return new Guid("81874bed-d7ed-4e1a-8c43-f1810703c6e5");
        }

        /// <summary>
        /// Retrieves the pre-determined Party Set classification asset ID
        /// </summary>
        public static Guid SynchronousGetPartySetClassificationAssetId()
        {
            return new Guid("b1fdeb25-936d-45c3-8a6d-97cd10a2494f");
        }

        /// <summary>
        /// Retrieves the pre-determined CD/DVD classification asset ID
        /// </summary>
        public static Guid SynchronousGetCdDvdClassificationAssetId()
        {
            return new Guid("1761f575-a94e-4309-bb82-38e905065364");
        }

        /// <summary>
        /// Retrieves the pre-determined Inspiration classification asset ID
        /// </summary>
        public static Guid SynchronousGetInspirationClassificationAssetId()
        {
            return new Guid("e87ec2a0-e9ac-4535-8504-609c6c1abc6c");
        }

        /// <summary>
        /// Retrieves the pre-determined Crafts classification asset ID
        /// </summary>
        public static Guid SynchronousGetCraftsClassificationAssetId()
        {
            return new Guid("00fe1f4e-589d-4d28-a747-04db9e6bd385");
        }

        /// <summary>
        /// Retrieves the pre-determined Photo Cards classification asset ID
        /// </summary>
        public static Guid SynchronousGetPhotoCardsClassificationAssetId()
        {
            return new Guid("1C3C724D-EECF-44DC-8C97-FC62D5926D96");
        }

        /// <summary>
        /// Retrieves the pre-determined Party Goods classification asset ID
        /// </summary>
        public static Guid SynchronousGetPartyGoodsClassificationAssetId()
        {
            return new Guid("5199A9F4-3614-4462-8F21-FDC23A4C3B99");
        }

        /// <summary>
        /// Retrieves the pre-determined Resumes classification asset ID
        /// </summary>
        public static Guid SynchronousGetResumesClassificationAssetId()
        {
            return new Guid("A2FAEB93-647A-4B51-96C6-156664409411");
        }

        /// <summary>
        /// Retrieves the pre-determined Family Trees classification asset ID
        /// </summary>
        public static Guid SynchronousGetFamilyTreesClassificationAssetId()
        {
            return new Guid("9CDBC214-B66D-4D53-B32B-F5EF90DBF582");
        }

        /// <summary>
        /// Retrieves the pre-determined Flyers classification asset ID
        /// </summary>
        public static Guid SynchronousGetFlyersClassificationAssetId()
        {
            return new Guid("3F0ADDDE-08DD-43A5-9BF8-CA36B0AB19C8");
        }

        /// <summary>
        /// Retrieves the pre-determined Forms classification asset ID
        /// </summary>
        public static Guid SynchronousGetFormsClassificationAssetId()
        {
            return new Guid("F87EF69D-4F21-4FF8-A684-159B93B97AFA");
        }

        /// <summary>
        /// Retrieves the pre-determined Fax Sheets classification asset ID
        /// </summary>
        public static Guid SynchronousGetFaxSheetsClassificationAssetId()
        {
            return new Guid("B6AE4F6D-3B9A-454F-A07B-2B14216CB989");
        }

        /// <summary>
        /// Retrieves the pre-determined Menus classification asset ID
        /// </summary>
        public static Guid SynchronousGetMenusClassificationAssetId()
        {
            return new Guid("7964E250-FC84-49EA-8511-50DFAF974686");
        }

        /// <summary>
        /// Retrieves the pre-determined Other Ideas classification asset ID
        /// </summary>
        public static Guid SynchronousGetOtherIdeasClassificationAssetId()
        {
            return new Guid("D73DDFF3-204D-49C4-8A3E-2594B2B842E7");
        }

        /// <summary>
        /// Retrieves the pre-determined Calendar Project Type asset ID
        /// </summary>
        public static Guid SynchronousGetCalendarProjectTypeAssetId()
        {
            return new Guid("F86F489B-0530-4f1e-AF9E-9BD4A3C42B65");
        }

        /// <summary>
        /// Retrieves the user tray item asset ID that references the given image asset.
        /// </summary>
        public static Guid SynchronousGetUserTrayItemIdFromImageAssetId(Guid assetId)
        {
            // Guid.Empty is returned when there is no user database or no tray item refers to the
            // image.
            Guid trayItemid = Guid.Empty;
            Database userDb = DbFactory.UserData;

            if (null != userDb)
            {
                trayItemid = SearchService.GetUserTrayItemAssetIdFromImageReference(userDb, assetId);
            }

            return trayItemid;
        }

        /// <summary>
        /// Synchronously gets the default image from the Caching Service
        /// </summary>
        public static ErrorCode SynchronousGetDefaultImageBrush(out RasterImageAsset ria)
        {
            if (null != DataProvider._cs)
            {
                return DataProvider._cs.GetDefaultImageBrush(out ria);
            }
            else
            {
                ria = null;
                return ErrorCode.DataLayer_CachingServiceRequired;
            }
        }

        /// <summary>
        /// Handles the writing of an asset
        /// </summary>
        private static void PrvWriteAsset(Guid parent, AssetWriteRequest awr)
        {
            // Overwrite is forced on, so an existing asset with the same ID is replaced.
            if (null != awr)
            {
                awr.Parent = parent;
                awr.Overwrite = true;
                awr.WriteAsync();
            }
        }

        /// <summary>
        /// Asynchronously write the contained asset
        /// </summary>
        /// <param name="awr">the request object</param>
        public static void WriteAsset(AssetWriteRequest awr)
        {
            PrvWriteAsset(Guid.Empty, awr);
        }

        /// <summary>
        /// Synchronously link children to a parent
        /// </summary>
        /// <param name="parent">parent asset</param>
        /// <param name="child">child asset ID</param>
        /// <param name="enumAssetType">child asset type (for proper linking locations)</param>
        /// <returns></returns>
        public static ErrorCode SynchronousLinkAsset(Guid parent, Guid child, EnumAssetType enumAssetType)
        {
            // Any failure from the writer is mapped to one link error. _ws is null until Init has
            // created it.
            ErrorCode ec = _ws.LinkAsset(DbFactory.UserData, parent, child, enumAssetType);
            if (ErrorCode.Success != ec)
            {
                return ErrorCode.DataLayer_CouldNotLinkAssets;
            }

            return ErrorCode.Success;
        }

        /// <summary>
        /// Synchronously unlink children to a parent
        /// </summary>
        /// <param name="parent">parent asset</param>
        /// <param name="child">child asset ID</param>
        /// <param name="enumAssetType">child asset type (for proper linking locations)</param>
        /// <returns></returns>
        public static ErrorCode SynchronousUnlinkAsset(Guid parent, Guid child, EnumAssetType enumAssetType)
        {
            Boolean r = _ws.UnlinkAsset(DbFactory.UserData, parent, child, enumAssetType);
            if (!r)
            {
                return ErrorCode.DataLayer_FailedAssetUnlinking;
            }

            return ErrorCode.Success;
        }

        /// <summary>
        /// Handles the writing of an asset and associated metadata
        /// </summary>
        private static void PrvWriteAssetWithMetadata(Guid parent, AssetMetadataWriteRequest amwr)
        {
            if (null != amwr)
            {
                amwr.Parent = parent;
                amwr.WriteAsync();
            }
        }

        /// <summary>
        /// Synchronously write the contained asset
        /// </summary>
        /// <param name="item">asset properties/descriptors</param>
        /// <returns></returns>
        public static ErrorCode SynchronousWriteAsset(Asset item)
        {
            return SynchronousAddChildAsset(Guid.Empty, item, true);
        }

        /// <summary>
        /// Synchronously write the contained asset
        /// </summary>
        /// <param name="parent">parent asset ID of the item to be added</param>
        /// <param name="item">item to be added/written</param>
        /// <returns></returns>
        public static ErrorCode SynchronousAddChildAsset(Guid parent, Asset item)
        {
            return SynchronousAddChildAsset(parent, item, true);
        }

        /// <summary>
        /// userDb chooses the target: true writes to the user database, false to the standard
        /// project templates database, where imported sets and groups go.
        /// </summary>
        internal static ErrorCode SynchronousAddChildAsset(Guid parent, Asset item, Boolean userDb)
        {
            ErrorCode ec;

            WritingService ws = WritingService.Writer;

            Database db;
            if (userDb)
            {
                db = DbFactory.UserData;
            }
            else
            {
                db = DbFactory.ProjectTemplatesStandard;
            }

            if (null != db)
            {
                ec = ws.PerformWrite(db, Guid.Empty, parent, item, null, true);
            }
            else
            {
                ec = ErrorCode.DataLayer_DatabaseRequired;
            }

            return ec;
        }

        internal static ErrorCode SynchronousAddChildAsset(Database db, Guid root, Guid parent, Asset item)
        {
            ErrorCode ec;

            WritingService ws = WritingService.Writer;

            if (null != db)
            {
                ec = ws.PerformWrite(db, root, parent, item, null, true);
            }
            else
            {
                ec = ErrorCode.DataLayer_DatabaseRequired;
            }

            return ec;
        }

        /// <summary>
        /// Adds an asset to the Master db synchronously
        /// </summary>
        /// <param name="item">The asset to be added</param>
        /// <returns>Value indicating success or appropriate error condition</returns>
        public static ErrorCode SynchronousAddAssetToMasterDb(Asset item)
        {
            // The return value is discarded. The call is made only for its side effect on the
            // cache, so the cached type is current before the write.
            _cs.FindAsset(item.Id, item.AssetType); // check by side-effect that the asset type in question has been refreshed if changed
            ErrorCode r = SynchronousAddChildAsset(DbFactory.Master, Guid.Empty, Guid.Empty, item);
            if (ErrorCode.Success == r)
            {
                // After a successful Master write, the paper stock and classification caches are
                // rebuilt so they include the new asset.
                _cs.SetupPaperstocks();
                _cs.SetupProjectClassificationHierarchy();
            }
            return r;
        }

        /// <summary>
        /// Handles updating the given asset
        /// </summary>
        public static void UpdateAsset(AssetWriteRequest awr)
        {
            if (null != awr)
            {
                awr.Parent = Guid.Empty;
                awr.Overwrite = true;
                awr.WriteAsync();
            }
        }

        /// <summary>
        /// Handles updating the given asset's metadata
        /// </summary>
        public static void UpdateMetadata(MetadataWriteRequest mwr)
        {
            if (null != mwr)
            {
                mwr.Overwrite = true;
                mwr.WriteAsync();
            }
        }

        /// <summary>
        /// Handles deleting the given asset
        /// </summary>
        public static ErrorCode DeleteAsset(AssetDeleteRequest adr)
        {
            if (null != adr)
            {
                adr.WriteAsync();
                return ErrorCode.Success;
            }
            return ErrorCode.DataLayer_InvalidArguments;
        }

        /// <summary>
        /// Update a favorite in the database
        /// </summary>
        public static ErrorCode SynchronousSetFavorite(Guid id, Boolean value)
        {
            ErrorCode ec = WritingService.SetFavorite(id, value);

            return ec;
        }

        /// <summary>
        /// Retrieves the friendly name of the given asset type
        /// </summary>
        /// <returns>the friendly name of the requested asset</returns>
        public static String SynchronousGetFriendlyName(SearchRequest.EnumTargetRepository location, EnumAssetType assetType, Guid assetId)
        {
            // For PrintShop, names come from the cache and only for collections and categories.
            // Image and project types give an empty string.
            if (SearchRequest.EnumTargetRepository.PrintShop == location)
            {
                if (EnumAssetType.ArtCollection == assetType)
                {
                    if (null != DataProvider._cs)
                    {
                        Asset setOfProjects = DataProvider._cs.FindAsset(assetId, EnumAssetType.ArtCollection);
                        if (null != setOfProjects)
                        {
                            return setOfProjects.FriendlyName;
                        }
                    }

                    return String.Empty;
                }
                else if (EnumAssetType.VectorImage == assetType || EnumAssetType.RasterImage == assetType)
                {
                    return String.Empty;
                }
                else if (EnumAssetType.ProjectCollection == assetType)
                {
                    if (null != DataProvider._cs)
                    {
                        Asset setOfProjects = DataProvider._cs.FindAsset(assetId, EnumAssetType.ProjectCollection);
                        if (null != setOfProjects)
                        {
                            return setOfProjects.FriendlyName;
                        }
                    }

                    return String.Empty;
                }
                else if (EnumAssetType.Project == assetType)
                {
                    return String.Empty;
                }
                else if (EnumAssetType.ProjectCategory == assetType || EnumAssetType.ProjectSubCategory == assetType || EnumAssetType.ArtCategory == assetType || EnumAssetType.ArtSubCategory == assetType)
                {
                    if (null != DataProvider._cs)
                    {
                        Asset a = DataProvider._cs.FindAsset(assetId, assetType);
                        if (null != a)
                        {
                            if (null != a as IAssetFriendlyName)
                            {
                                return ((IAssetFriendlyName)a).FriendlyName;
                            }
                        }
                    }
                }
            }
            else if (SearchRequest.EnumTargetRepository.User == location)
            {
                if (EnumAssetType.VectorImage == assetType || EnumAssetType.RasterImage == assetType ||
                    EnumAssetType.Project == assetType || EnumAssetType.ProjectReference == assetType ||
                    EnumAssetType.ProjectCategory == assetType || EnumAssetType.ProjectSubCategory == assetType || EnumAssetType.ArtCategory == assetType || EnumAssetType.ArtSubCategory == assetType)
                {
                    // The GUID is formatted by sqlGuid rather than taken as raw text. A missing
                    // user database throws here.
                    return DbFactory.UserData.getStringValue("SELECT aFriendly FROM Assets WHERE aAsset = " + DbFactory.UserData.sqlGuid(assetId) + ";");
                }
            }

            return String.Empty;
        }

        /// <summary>
        /// Retrieve the location of the project given
        /// </summary>
        public static Guid SynchronousGetProjectReference(String filename)
        {
            return SearchService.GetProjectReference(filename);
        }

        /// <summary>
        /// Determines whether the given collection ID is one stored on the local machine
        /// </summary>
        /// <param name="collection">The collection in question</param>
        /// <returns>Value indicating whether the collection ID points to a local collection</returns>
        public static Boolean SynchronousIsLocalArtCollection(Guid collection)
        {
            Database userDb = DbFactory.UserData;

            if (null != userDb)
            {
                List<Asset> localArtCollections = SearchService.GetGenericNamedAssets(userDb, EnumAssetType.ArtCollection);
                // The user database is checked first. After that, any collection that has a
                // non-empty art path in the cache also counts as local.
                foreach (Asset a in localArtCollections)
                {
                    if (null != a && collection == a.Id)
                    {
                        return true;
                    }
                }
            }

            if (null != DataProvider._cs)
            {
                List<String> path = DataProvider._cs.GetArtCollectionPath(ref collection);
                if (null != path && 0 < path.Count)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Synchronously write the contained asset and its metadata
        /// </summary>
        /// <param name="parent">parent asset ID of the item to be added</param>
        /// <param name="item">item to be added</param>
        /// <param name="meta">metadata to be added</param>
        /// <returns></returns>
        public static ErrorCode SynchronousAddChildAssetWithMetadata(Guid parent, Asset item, Metadata meta)
        {
            return SynchronousAddChildAssetWithMetadata(DbFactory.UserData, Guid.Empty, parent, item, meta);
        }

        /// <summary>
        /// Invokes the Writing Service to perform the requested write operation
        /// </summary>
        /// <param name="db">The database to be written to</param>
        /// <param name="root">The root collection of the asset to be added</param>
        /// <param name="parent">The parent of the item to be added/written</param>
        /// <param name="item">The item to be added/written</param>
        /// <param name="meta">Describes additional properties of the item to be written</param>
        /// <returns>Value indicating success or appropriate error condition</returns>
        internal static ErrorCode SynchronousAddChildAssetWithMetadata(Database db, Guid root, Guid parent, Asset item, Metadata meta)
        {
            WritingService ws = WritingService.Writer;

            // A project reference records its location with the writer before the asset row is
            // written.
            if (EnumAssetType.ProjectReference == item.AssetType)
            {
                ProjectReferenceAsset pra = item as ProjectReferenceAsset;
                if (null != pra)
                {
                    ws.SetProjectReference(pra.Id, pra.ProjectLocation);
                }
            }

            ErrorCode ec = ws.PerformWrite(db, root, parent, item, meta, true);

            return ec;
        }

        /// <summary>
        /// Performs a delete on the given asset
        /// </summary>
        /// <param name="id">The ID of the asset to be removed</param>
        /// <returns>Value indicating success or appropriate error condition</returns>
        public static ErrorCode SynchronousDeleteAsset(Guid id)
        {
            Database userDb = DbFactory.UserData;

            WritingService ws = WritingService.Writer;

            ErrorCode ec = ws.DeleteAsset(userDb, id);

            return ec;
        }

        /// <summary>
        /// Performs a search for assets of the requested type in the target location
        /// </summary>
        /// <param name="location">The location from which the search should be performed</param>
        /// <param name="parentId">The parent asset ID from which the search should be performed, if the type of asset requires a parent to search in</param>
        /// <param name="eat">The asset type for which to search</param>
        /// <param name="filter">An optional filter</param>
        /// <param name="assets">The resulting list of assets, if found and no error condition occurred</param>
        /// <returns>Value indicating success or appropriate error condition</returns>
        public static ErrorCode SynchronousGetAssetsOfType(SearchRequest.EnumTargetRepository location, Guid parentId, EnumAssetType eat, String filter, out List<Asset> assets)
        {
            switch (eat)
            {
                case EnumAssetType.Paperstock:
                    // A location other than PrintShop or User yields null assets but still returns
                    // Success.
                    if (SearchRequest.EnumTargetRepository.PrintShop == location)
                    {
                        assets = _cs.GetAssets(eat);
                    }
                    else if (SearchRequest.EnumTargetRepository.User == location)
                    {
                        assets = SearchService.GetPaperStocks(DbFactory.UserData, eat);
                    }
                    else
                    {
                        assets = null;
                    }
                    return ErrorCode.Success;

                // This falls through to UnsupportedAssetType only when the cache has not been
                // created.
                case EnumAssetType.ProjectSuperCollection:
                    if (null != _cs)
                    {
                        assets = _cs.GetProjectSuperCollectionAssets();
                        return ErrorCode.Success;
                    }
                    break;

                case EnumAssetType.Project:
                    assets = SearchService.GetProjectAssets(DbFactory.Master, eat);
                    return ErrorCode.Success;

                case EnumAssetType.ProjectClassification:
                    assets = _cs.GetAssets(eat);
                    return ErrorCode.Success;

                case EnumAssetType.ShapeCollection:
                case EnumAssetType.HeadlinesCollection:
                    if (SearchRequest.EnumTargetRepository.User == location)
                    {
                        if (Guid.Empty == parentId)
                        {
                            assets = SearchService.GetGenericNamedAssets(DbFactory.UserData, eat);
                        }
                        else
                        {
                            assets = SearchService.GetGenericChildAssets(DbFactory.UserData, parentId, eat);
                        }
                        return ErrorCode.Success;
                    }
                    break;

                case EnumAssetType.Shape:
                    if (SearchRequest.EnumTargetRepository.User == location)
                    {
                        assets = SearchService.GetGenericNamedAssets(DbFactory.UserData, eat);
                        return ErrorCode.Success;
                    }
                    break;

                case EnumAssetType.Guide:
                    if (SearchRequest.EnumTargetRepository.User == location)
                    {
                        assets = SearchService.GetGuideAssets(DbFactory.UserData);
                    }
                    else
                    {
                        assets = SearchService.GetGuideAssets(DbFactory.Master, parentId);
                    }
                    return ErrorCode.Success;

                case EnumAssetType.GuideLine:
                    if (SearchRequest.EnumTargetRepository.User == location)
                    {
                        assets = SearchService.GetGuideLineAssets(DbFactory.UserData, parentId, eat);
                    }
                    else
                    {
                        assets = _cs.GetAssets(eat);
                    }
                    return ErrorCode.Success;

                case EnumAssetType.TextHeadline:
                    if (SearchRequest.EnumTargetRepository.User == location)
                    {
                        if (Guid.Empty == parentId)
                        {
                            assets = SearchService.GetGenericNamedAssets(DbFactory.UserData, eat);
                        }
                        else
                        {
                            assets = SearchService.GetGenericChildAssets(DbFactory.UserData, parentId, eat);
                        }
                        return ErrorCode.Success;
                    }
                    break;

                case EnumAssetType.UserTray:
                    if (SearchRequest.EnumTargetRepository.User == location)
                    {
                        // This test is always true inside this case.
                        if (EnumAssetType.UserTray == eat)
                        {
                            assets = SearchService.GetGenericNamedAssets(DbFactory.UserData, eat);
                            return ErrorCode.Success;
                        }
                    }
                    break;

                case EnumAssetType.PrintAlignment:
                    if (SearchRequest.EnumTargetRepository.User == location)
                    {
                        assets = SearchService.GetPrintAlignment(DbFactory.UserData, eat, filter);
                        return ErrorCode.Success;
                    }
                    else
                    {
                        // assets is set to null again after the switch, so a non-user
                        // PrintAlignment request returns UnsupportedAssetType.
                        assets = null;
                    }
                    break;

                case EnumAssetType.SolidColorPaletteCollection:
                    if (SearchRequest.EnumTargetRepository.User == location)
                    {
                        if (Guid.Empty == parentId)
                        {
                            assets = SearchService.GetGenericNamedAssets(DbFactory.UserData, eat);
                        }
                        else
                        {
                            assets = SearchService.GetGenericChildAssets(DbFactory.UserData, parentId, eat);
                        }

                        return ErrorCode.Success;
                    }
                    break;

                case EnumAssetType.GuideList:
                    if (Guid.Empty == parentId)
                    {
                        assets = SearchService.GetGenericNamedAssets(DbFactory.Master, eat);
                    }
                    else
                    {
                        assets = SearchService.GetGenericChildAssets(DbFactory.Master, parentId, eat);
                    }
                    return ErrorCode.Success;

                case EnumAssetType.SolidColorPalette:
                    if (SearchRequest.EnumTargetRepository.User == location)
                    {
                        if (Guid.Empty == parentId)
                        {
                            assets = SearchService.GetGenericNamedAssets(DbFactory.UserData, eat);
                        }
                        else
                        {
                            assets = SearchService.GetGenericChildAssets(DbFactory.UserData, parentId, eat);
                        }

                        return ErrorCode.Success;
                    }
                    else
                    {
                        // Other locations are served from the cache.
                        assets = _cs.GetAssets(eat);
                        return ErrorCode.Success;
                    }

                case EnumAssetType.UserTrayItem:
                case EnumAssetType.ArtSuperCollection:
                case EnumAssetType.ProjectClassificationCollection:
                default:
                    break;
            }
            // Any case that breaks ends here. The out value is null and the type is reported as
            // unsupported.
            assets = null;
            return ErrorCode.DataLayer_UnsupportedAssetType;

        }

        /// <summary>
        /// Retrieves a single image asset given a collection and asset ID.  Method
        /// operation is not specific as to which repository to be performed against.
        /// </summary>
        public static ErrorCode SynchronousGetSingleImageAsset(Guid collection, Guid assetId, string assetFilename, out ImageAsset img)
        {
            // check for locally stored image first
            // check the user repository...
            Database cand = DbFactory.UserData;
            // The lookup order is the user database, then the shipped art collection, then a
            // server download. The first non-null image wins.
            SynchronousGetLocalImage(ref collection, ref assetId, cand, out img);
            if (null != img)
            {
                return ErrorCode.Success;
            }

            // check the print shop repository...
            cand = DbFactory.GetArtCollection(collection, assetId);
            SynchronousGetLocalImage(ref collection, ref assetId, cand, out img);
            if (null != img)
            {
                return ErrorCode.Success;
            }

            // our final attempt at locating the asset, it should exist on the server now:
            Byte[] blob = null;
            using (Solmetix.Data.Online.OnlineServerSupport.DownloadFileWorker dfw = new Solmetix.Data.Online.OnlineServerSupport.DownloadFileWorker())
            {
                blob = dfw.DownloadImage(collection, assetFilename, false);
            }

            // instantiate the asset as the result of this operation:
            if (null != blob)
            {
                Database userDb = DbFactory.UserData;

                // A downloaded image takes its size, format and name from the user tray item that
                // refers to it, when one exists.
                Guid userTrayItemId = SearchService.GetUserTrayItemAssetIdFromImageReference(userDb, assetId);

                if (Guid.Empty != userTrayItemId)
                {
                    UserTrayItemAsset userTrayItem = new UserTrayItemAsset(userTrayItemId);
                    Int64 userTrayItemAssetPkid = userDb.getIntValue("SELECT aId FROM Assets WHERE aAsset = " + userDb.sqlGuid(userTrayItemId) + ";");
                    Asset userTrayItemAsset = userTrayItem;
                    SearchService.GetImageAttributes(userDb, ref userTrayItemAsset);
                    // The tray item's stored media type decides which image class is built.
                    EnumAssetType userTrayItemAssetType = (EnumAssetType)(Int32)SearchService.getAssetIntAttribute(userDb, (Int32)userTrayItemAssetPkid, EnumAssetAttr.UserTrayItemAssetType);
                    
                    if (EnumAssetType.RasterImage == userTrayItemAssetType)
                    {
                        RasterImageAsset ria = new RasterImageAsset(assetId);
                        ria.OriginalSize = new Size(userTrayItem.ImageWidth, userTrayItem.ImageHeight);
                        img = ria;
                    }
                    else if (EnumAssetType.VectorImage == userTrayItemAssetType)
                    {
                        img = new VectorImageAsset(assetId);
                    }
                    else
                    {
                        img = null;
                        return ErrorCode.DataLayer_UnsupportedMediaType;
                    }

                    img.ImageFormat = userTrayItem.ImageFormat;
                    img.ImageHeight = userTrayItem.ImageHeight;
                    img.ImageWidth = userTrayItem.ImageWidth;
                    img.ImageType = userTrayItem.ImageType;
                    img.ImageUnit = userTrayItem.ImageUnit;
                    img.OriginalFilename = assetFilename;
                    img.Size = userTrayItem.Size;
                    img.RotationAngle = userTrayItem.RotationAngle;

                    img.FriendlyName = userDb.getStringValue("SELECT aFriendly FROM Assets WHERE aId = " + userTrayItemAssetPkid + ";");

                    img.Blob = blob;
                }
                else
                {
                    // for the purposes of user tray image requests, this is sufficient except for attributes that
                    // were downloaded from the server, such as height and width.
                    DataModelSupport.SLogInfoLine(String.Empty, "DataProvider.SynchronousGetSingleImageAsset: Online image attributes for image not fully retrieved in this scenario");
                    // Without a tray item, the image is always treated as raster and carries only
                    // the blob.
                    img = new RasterImageAsset(assetId);
                    img.Blob = blob;
                }

                return ErrorCode.Success;
            }

            img = null;
            return ErrorCode.DataLayer_UnsupportedMediaType;

        }

        /// <summary>
        /// The result is true when the collection is an art collection and the asset is an image,
        /// even if the image itself was not found. img is set only when exactly one match returns.
        /// </summary>
        private static Boolean SynchronousGetLocalImage(ref Guid collection, ref Guid assetId, Database dbLocal, out ImageAsset img)
        {
            img = null;

            // validate the given database/collection:
            EnumAssetType eat = SearchService.getAssetType(dbLocal, collection);
            if (EnumAssetType.ArtCollection == eat)
            {
                // determine the type of asset to find:
                EnumAssetType eatRequest = SearchService.getAssetType(dbLocal, assetId);
                if (EnumAssetType.RasterImage == eatRequest || EnumAssetType.VectorImage == eatRequest)
                {
                    // retrieve the image itself:
                    List<Asset> results = SearchService.GetLocalSingleImage(collection, assetId, eatRequest);
                    if (null != results && 1 == results.Count)
                    {
                        img = results[0] as ImageAsset;
                    }

                    return true;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Synchronously retrieves a project asset from the local project database
        /// </summary>
        /// <param name="collectionId">The collection ID</param>
        /// <param name="assetId">The project asset ID</param>
        /// <param name="handle">The resulting handle to the local database, if found</param>
        /// <param name="project">The resulting project asset, if found and no errors occurred</param>
        /// <returns>Value indicating success or appropriate error condition</returns>
        public static ErrorCode SynchronousOpenProject(Guid collectionId, Guid assetId, out Guid handle, out ProjectAsset project)
        {
            handle = Guid.Empty;
            project = null;

            return SearchService.GetLocalProjectAssetFromCollection(collectionId, assetId, out handle, out project);
        }

        /// <summary>
        /// Synchronously retrieves a project asset from the local project database
        /// </summary>
        /// <param name="psri">A project search response item</param>
        /// <param name="handle">The resulting handle to the local database, if found</param>
        /// <param name="project">The resulting project asset, if found and no errors occurred</param>
        /// <returns>Value indicating success or appropriate error condition</returns>
        public static ErrorCode SynchronousOpenProject(ProjectSearchResponseItem psri, out Guid handle, out ProjectAsset project)
        {
            handle = Guid.Empty;
            project = null;
            // For an online project, the file is fetched to a local location and then opened from
            // there. A failed fetch is returned, otherwise the open result is returned.
            if (psri.SourceRepository == SearchResponseItem.EnumSourceRepository.PrintShop_Online)
            {
                String resultLocation;
                ErrorCode onlineResult = SearchService.GetOnlineProjectAssetFromCollection(psri.Metadata.Collection, psri.Id, out resultLocation);

                ErrorCode openResult = SynchronousOpenProject(resultLocation, out handle, out project);

                return ErrorCode.Success == onlineResult ? openResult : onlineResult;
            }
            else
            {
                return SearchService.GetLocalProjectAssetFromCollection(psri.Metadata.Collection, psri.Id, out handle, out project);
            }
        }

        /// <summary>
        /// Retrieves a project asset using the explicitly given path to the local project database
        /// </summary>
        /// <param name="path">The path to the local project database, including filename</param>
        /// <param name="handle">The resulting handle to the local database, if found</param>
        /// <param name="project">The resulting project asset, if found and no errors occurred</param>
        /// <returns>Value indicating success or appropriate error condition</returns>
        public static ErrorCode SynchronousOpenProject(String path, out Guid handle, out ProjectAsset project)
        {
            handle = Guid.Empty;
            project = null;

            return SearchService.GetLocalProjectAssetFromFile(path, out handle, out project);
        }

        /// <summary>
        /// Fetches the image, specified by asset ID, from the local project database
        /// </summary>
        /// <param name="handle">A handle to the local database, which is expected to be retrieved previously from a call to DataProvider.SynchronousOpenProject</param>
        /// <param name="assetId">The asset ID of the image to be retrieved from the local database</param>
        /// <param name="img">The resulting image, if found and no errors occurred</param>
        /// <returns>Value indicating success or appropriate error condition</returns>
        public static ErrorCode SynchronousFetchImage(Guid handle, Guid assetId, out ImageAsset img)
        {
            return SearchService.GetLocalImage(handle, assetId, out img);
        }

        /// <summary>
        /// Synchronously saves and closes the given project given the specified
        /// path name, project, images and handle to the current database.  Either
        /// the handle to the current database or the path name must be specified.
        /// </summary>
        /// <param name="handle">Handle to database, or if not known, NULL</param>
        /// <param name="path">The path to the database, including database name, to be saved</param>
        /// <param name="project">The project asset to be saved</param>
        /// <param name="images">A list of images to be saved along with the project asset</param>
        /// <param name="newHandle">The resulting new database handle after save completes, if saved successfully</param>
        /// <returns>Value indicating success or appropriate error condition</returns>
        public static ErrorCode SynchronousSaveAndCloseProject(Guid handle, String path, ProjectAsset project, List<ImageAsset> images, out Guid newHandle)
        {
            // save the database to disk
            ErrorCode ec = SynchronousSaveProject(handle, path, project, images, out newHandle);

            // if the database has been saved without error, close it now.
            if (ErrorCode.Success == ec)
            {
                // The handle is cleared after closing, so the caller never holds a handle to a
                // database that is already released. The returned code is the close result, not
                // the save result.
                ErrorCode closeResult = SynchronousCloseProject(newHandle);
                newHandle = Guid.Empty;
                return closeResult;
            }
            else
            {
                // Every save failure is collapsed to this one code, including the
                // CallerResponsibleRace case.
                return ErrorCode.DataLayer_FailedProjectSave;
            }
        }

        /// <summary>
        /// Given the inulline database path or specified database handle, close the database.
        /// </summary>
        /// <param name="handle">Specifies the database to be closed</param>
        /// <returns>Value indicating success or appropriate error condition</returns>
        public static ErrorCode SynchronousCloseProject(Guid handle)
        {
            ErrorCode ec = DbFactory.ReleaseDatabase(handle);

            return ec;
        }

        /// <summary>
        /// Given the inulline database path or specified database handle, save the
        /// provided project and/or image metadata.
        /// </summary>
        /// <param name="handle">
        /// The database handle.  If not supplied, it will be assumed
        /// not to be known, and the database located at the inline database path will
        /// be saved.
        /// </param>
        /// <param name="path">
        /// The path of the database to be saved.  If not supplied, it will be
        /// assumed to be unchanged and not known, and the database specified by
        /// the given database handle will be saved.
        /// </param>
        /// <param name="project">The project asset to be saved as ProjectAssetMetadata</param>
        /// <param name="images">An optional list of images to be saved as ImageMetadata</param>
        /// <param name="newHandle">A resulting database handle, if the operation completes successfully</param>
        /// <returns>Value indicating success or appropriate error condition</returns>
        public static ErrorCode SynchronousSaveProject(Guid handle, String path, ProjectAsset project, List<ImageAsset> images, out Guid newHandle)
        {
            // attach to the database described in this routine:
            newHandle = Guid.Empty;
            DbFactory.getSqliteDataSource(path, out newHandle);
            // The path resolved to the handle the caller already held, so that open database is
            // released here before the file under it is renamed and rewritten.
            if (handle == newHandle && Guid.Empty != handle)
            {
                // A bit of a special case.  The given path matched the handle we knew.
                // It could be included but it is supplied in this case, because we already opened the database
                // this call, but eventually may have been already opened, in which case we want that handle below.
                // Doing this call twice wouldn't have made any difference because of the next if block, but just in case.
                bool b = DbFactory.ContainsDatabase(newHandle);
                if (b)
                {
                    DbFactory.ReleaseDatabase(newHandle);
                }
            }
            else if (DbFactory.ContainsDatabase(newHandle))
            {
                // This is encountered only when the application neglects to close the existing database before saving.
                // The application will do a call to close and a call to save to handle the re-save in this case.
                return ErrorCode.DataLayer_CallerResponsibleRace;
            }

            // because usage of the Writing Service is called to transaction the project and image
            // data in, the project must be verifiably closed, OR the existing database be moved
            // and a new database created using the archive name.  If this does not happen first,
            // the project in question would be appended to the existing database.  So, to summarize
            // if this next block throws an exception for any reason, we should expect that the
            // existing database is in place and nothing was changed.
            String fileNameNew = null;
            // If the target file exists it is renamed aside first, so the new write starts from an
            // empty database instead of being added onto the old project. A failed write renames
            // it back, and a successful write deletes it.
            try
            {
                fileNameNew = null;
                if (File.Exists(path))
                {
                    // The tick suffix makes the aside name differ from call to call, for example
                    // "card.psProj_638000000000000000.tmp".
                    fileNameNew = path + "_" + DateTime.UtcNow.Ticks + ".tmp";

                    File.Move(path, fileNameNew);
                }

                // SaveProject returns Guid.Empty on any write failure. The block below relies on
                // that value alone to choose between restoring and discarding the aside copy.
                newHandle = SaveProject(path, project, images, newHandle);

                if (null != fileNameNew)
                {
                    if (Guid.Empty != newHandle)
                    {
                        File.Delete(fileNameNew);
                    }
                    else
                    {
                        File.Move(fileNameNew, path);

                        return ErrorCode.DataLayer_FailedProjectSave;
                    }
                }

                // This is reached with an empty handle only when no old file existed and the write
                // failed. That case falls through to the failure code.
                if (Guid.Empty != newHandle)
                {
                    return ErrorCode.Success;
                }
            }
            catch (Exception e)
            {
                // An exception thrown after the rename puts the aside file back in place of any
                // partly written database at path.
                DataModelSupport.SLogErrorLine(e, "Error in trying to save project\r\n" + e.ToString());
                if (null != fileNameNew && File.Exists(fileNameNew))
                {
                    try
                    {
                        DbFactory.getSqliteDataSource(path, out Guid openHandle);
                        if (DbFactory.ContainsDatabase(openHandle))
                        {
                            DbFactory.ReleaseDatabase(openHandle);
                        }
                        if (File.Exists(path))
                        {
                            File.Delete(path);
                        }
                        File.Move(fileNameNew, path);
                    }
                    catch (Exception restoreError)
                    {
                        DataModelSupport.SLogErrorLine(restoreError, restoreError.ToString());
                    }
                }
            }
            return ErrorCode.DataLayer_FailedProjectSave;
        }

        /// <summary>
        /// The incoming newHandle is overwritten by AddDatabase, so the argument value is never
        /// read. The project is written first and the images after it, stopping at the first image
        /// that fails.
        /// </summary>
        private static Guid SaveProject(String path, ProjectAsset project, List<ImageAsset> images, Guid newHandle)
        {
            Database db;
            // The ErrorCode from AddDatabase is overwritten by the project write on the next line.
            ErrorCode ec = DbFactory.AddDatabase(path, false, out db, out newHandle);

            // write the project itself into the database using the WritingService:
            ec = _ws.WriteAsset(db, project);

            // for each of the images in the database
            if (ErrorCode.Success == ec && null != images)
            {
                foreach (ImageAsset img in images)
                {
                    ec = _ws.WriteAsset(db, img);
                    if (ErrorCode.Success != ec)
                    {
                        break;
                    }
                }
            }

            if (ErrorCode.Success == ec)
            {
                return newHandle;
            }

            if (null != db)
            {
                DbFactory.ReleaseDatabase(newHandle);
            }
            return Guid.Empty;
        }

        /// <summary>
        /// Adds a project set from the specified path
        /// </summary>
        /// <param name="classification">The classification of the project set to be added</param>
        /// <param name="path">The path from which the project set will be read and added</param>
        /// <returns>Value indicating success or appropriate error condition</returns>
        public static ErrorCode SynchronousAddProjectSet(Guid classification, String path)
        {
            ErrorCode ec = ErrorCode.Internal_UnexpectedException;
            try
            {
                Database db;
                ec = CanAddProjectGroupItem(path, out db);
                if (ErrorCode.Success != ec)
                {
                    return ec;
                }

                // A single collection row is shared by all imported sets. It is created on the
                // first import.
                Guid collectionId = SearchService.getSingleAssetIdByType(db, EnumAssetType.ProjectSetCollection, String.Empty);
                if (Guid.Empty == collectionId)
                {
                    collectionId = Guid.NewGuid();
                    ProjectSetCollectionAsset collection = new ProjectSetCollectionAsset(collectionId);
                    collection.Classification = Guid.Empty;
                    collection.Description = "Sample project set collection";
                    collection.FriendlyName = "Sample project set collection";
                    ec = _ws.WriteAsset(db, collection);
                }

                // The folder name after the final backslash becomes the set name. Missing
                // separators or a trailing backslash return the current code without writing
                // anything.
                int last = path.LastIndexOf('\\');
                if (-1 == last)
                {
                    return ec;
                }
                String friendlyName = path.Substring(last + 1);
                if (0 >= friendlyName.Length)
                {
                    return ec;
                }

                Guid setId = Guid.NewGuid();
                ProjectSetAsset ps = new ProjectSetAsset(setId);
                ps.Classification = classification;
                ps.FriendlyName = friendlyName;
                ps.Description = "Project set: " + friendlyName;
                // Required files sit in the folder and share its name, for example Set\Set.jpg for
                // the thumbnail and Set\Set.txt, whose first line becomes the description.
                String thumbnail = path + "\\" + friendlyName + ".jpg";
                ps.RenderBlob = File.ReadAllBytes(thumbnail);
                if (null == ps.RenderBlob)
                {
                    return ec;
                }

                String descriptionFile = path + "\\" + friendlyName + ".txt";
                String[] lines = File.ReadAllLines(descriptionFile);
                if (null == lines || 0 >= lines.Length)
                {
                    return ec;
                }
                ps.Description = lines[0];

                ec = SynchronousAddChildAsset(collectionId, ps, false);
                if (ErrorCode.Success != ec)
                {
                    return ec;
                }

                String[] projectfiles = Directory.GetFiles(path, "*.psProj");
                if (null == projectfiles || 0 >= projectfiles.Length)
                {
                    DataModelSupport.SLogErrorLine(String.Empty, "unable to find project set items in '" + path + "'");
                    return ErrorCode.DataLayer_FileNotFound;
                }
                foreach (String projectFile in projectfiles)
                {
                    ProjectSetItemAsset psia = new ProjectSetItemAsset(Guid.NewGuid());

                    String curfile = projectFile;
                    // A project file that fails to open is skipped silently, and the loop moves on
                    // to the next file.
                    ec = GetProjectGroupData(curfile, out ProjectAsset pa, out List<ImageAsset> images);
                    if (ErrorCode.Success == ec)
                    {
                        // The result of GetProjectAssetData is overwritten by the write below, so
                        // a missing blob or name does not stop the write.
                        ec = GetProjectAssetData(last, curfile, pa, psia);

                        psia.Description = "Project set item: " + projectFile;
                        psia.ImageIds = pa.ImageIds;
                        psia.ProjectVersion = Constants.ProjectContentVersion;

                        // Write the project to the database
                        ec = WriteProjectGroupItem(db, images, ps.Id, psia);
                        if (ErrorCode.Success != ec)
                        {
                            return ec;
                        }
                    }
                }

                ec = ErrorCode.Success;
            }
            catch (Exception exc)
            {
                DataModelSupport.SLogErrorLine(exc, exc.ToString());
                ec = ErrorCode.Internal_UnexpectedException;
            }

            return ec;
        }

        /// <summary>
        /// The incoming last is never read. It is reassigned before its first use.
        /// </summary>
        private static ErrorCode GetProjectAssetData(int last, String projectfile, ProjectAsset pa, ProjectAsset pgia)
        {
            pgia.Blob = pa.Blob;
            if (null == pgia.Blob)
            {
                DataModelSupport.SLogErrorLine(String.Empty, "unable to obtain project set item from '" + projectfile + "'");
                return ErrorCode.Internal_UnexpectedException;
            }

            last = projectfile.LastIndexOf('.');
            if (-1 == last)
            {
                DataModelSupport.SLogErrorLine(false, "unable to determine project set item filename from '" + projectfile + "'");
                return ErrorCode.Internal_UnexpectedException;
            }
            String fileNameNoExt = projectfile.Substring(0, last);

            last = fileNameNoExt.LastIndexOf('\\');
            if (-1 == last)
            {
                DataModelSupport.SLogErrorLine(false, "unable to determine project set item friendly name from '" + projectfile + "'");
                return ErrorCode.Internal_UnexpectedException;
            }
            pgia.FriendlyName = fileNameNoExt.Substring(last + 1);

            String thumbnail = fileNameNoExt + ".jpg";
            pgia.RenderBlob = File.ReadAllBytes(thumbnail);
            if (null == pgia.RenderBlob)
            {
                DataModelSupport.SLogErrorLine(false, "unable to get thumbnail from '" + thumbnail + "'");
                return ErrorCode.DataLayer_FileNotFound;
            }

            return ErrorCode.Success;
        }

        private static ErrorCode GetProjectGroupData(String projectfile, out ProjectAsset pa, out List<ImageAsset> images)
        {
            images = new List<ImageAsset>();

            // Each project file is opened, its images are copied into memory, and the file is
            // closed before returning.
            SynchronousOpenProject(projectfile, out Guid projectUsageHandle, out pa);
            if (null == pa)
            {
                // This logs a success flag of false whenever pa is null.
                DataModelSupport.SLogErrorLine(false == (null == pa), "unable to obtain project asset from '" + projectfile + "'");
                return ErrorCode.DataLayer_AssetNotFound;
            }

            if (null != pa.ImageIds)
            {
                foreach (Guid imgId in pa.ImageIds)
                {
                    SynchronousFetchImage(projectUsageHandle, imgId, out ImageAsset img);
                    images.Add(img);
                }
            }
            SynchronousCloseProject(projectUsageHandle);

            return ErrorCode.Success;
        }

        private static ErrorCode CanAddProjectGroupItem(String path, out Database db)
        {
            db = DbFactory.ProjectTemplatesStandard;
            if (null == db)
            {
                return ErrorCode.DataLayer_DatabaseRequired;
            }

            if (!Directory.Exists(path))
            {
                return ErrorCode.DataLayer_DirectoryDoesNotExist;
            }

            return ErrorCode.Success;
        }

        private static ErrorCode WriteProjectGroupItem(Database db, List<ImageAsset> images, Guid parent, Asset item)
        {
            ErrorCode ec = SynchronousAddChildAsset(parent, item, false);
            if (ErrorCode.Success != ec)
            {
                return ec;
            }

            // Write out the images:
            if (null != images)
            {
                foreach (ImageAsset i in images)
                {
                    ec = _ws.WriteAsset(db, i);

                    // This logs on every image, including successful ones.
                    DataModelSupport.SLogErrorLine(ec, "error writing image asset " + i.Id);

                    if (ErrorCode.Success != ec)
                    {
                        break;
                    }
                }
            }

            // The result of the last image write is returned.
            return ec;
        }

        /// <summary>
        /// Adds a template group from the specified path
        /// </summary>
        /// <param name="classification">The classification of the template group to be added</param>
        /// <param name="path">The path from which the template group will be read and added</param>
        /// <returns>Value indicating success or appropriate error condition</returns>
        public static ErrorCode SynchronousAddTemplateGroup(Guid classification, String path)
        {
            ErrorCode ec = ErrorCode.Internal_UnexpectedException;
            try
            {
                Database db;
                ec = CanAddProjectGroupItem(path, out db);
                if (ErrorCode.Success != ec)
                {
                    return ec;
                }

                Guid collectionId = SearchService.getSingleAssetIdByType(db, EnumAssetType.TemplateGroupCollection, String.Empty);
                if (Guid.Empty == collectionId)
                {
                    collectionId = Guid.NewGuid();
                    TemplateGroupCollectionAsset collection = new TemplateGroupCollectionAsset(collectionId);
                    collection.Classification = Guid.Empty;
                    collection.Description = "Sample template group collection";
                    collection.FriendlyName = "Sample template group collection";
                    ec = _ws.WriteAsset(db, collection);
                }

                int last = path.LastIndexOf('\\');
                if (-1 == last)
                {
                    return ec;
                }
                String friendlyName = path.Substring(last + 1);
                if (0 >= friendlyName.Length)
                {
                    return ec;
                }

                Guid setId = Guid.NewGuid();
                TemplateGroupAsset tga = new TemplateGroupAsset(setId);
                tga.Classification = classification;
                tga.FriendlyName = friendlyName;
                String thumbnail = path + "\\" + friendlyName + ".jpg";
                tga.RenderBlob = File.ReadAllBytes(thumbnail);
                if (null == tga.RenderBlob)
                {
                    return ec;
                }

                String descriptionFile = path + "\\" + friendlyName + ".txt";
                String[] lines = File.ReadAllLines(descriptionFile);
                if (null == lines || 0 >= lines.Length)
                {
                    return ec;
                }
                tga.Description = lines[0];

                ec = SynchronousAddChildAsset(collectionId, tga, false);
                if (ErrorCode.Success != ec)
                {
                    return ec;
                }

                String[] projectfiles = Directory.GetFiles(path, "*.psProj");
                if (null == projectfiles || 0 >= projectfiles.Length)
                {
                    return ErrorCode.DataLayer_FileNotFound;
                }
                foreach (String projectFile in projectfiles)
                {
                    TemplateGroupItemAsset tgia = new TemplateGroupItemAsset(Guid.NewGuid());

                    String curfile = projectFile;
                    ec = GetProjectGroupData(curfile, out ProjectAsset pa, out List<ImageAsset> images);
                    if (ErrorCode.Success == ec)
                    {
                        ec = GetProjectAssetData(last, curfile, pa, tgia);

                        tgia.Description = "Template group item: " + tgia.FriendlyName;
                        tgia.ImageIds = pa.ImageIds;
                        tgia.ProjectVersion = Constants.ProjectContentVersion;

                        // Write the project to the database:
                        // Special case to capture file layout/paper stock out:
                        int dotIndex = curfile.LastIndexOf('.');
                        if (-1 == dotIndex)
                        {
                            return ec;
                        }
                        String fileLayoutPaperCfg = curfile.Substring(0, dotIndex + 1) + "txt";
                        String[] fileLayoutPaperLines = File.ReadAllLines(fileLayoutPaperCfg);
                        String pstock = fileLayoutPaperLines[0].Trim();
                        tgia.Paperstock = new Guid(pstock);
                        String layout = fileLayoutPaperLines[1].Trim();
                        tgia.LayoutStyle = new Guid(layout);

                        ec = WriteProjectGroupItem(db, images, tga.Id, tgia);
                        if (ErrorCode.Success != ec)
                        {
                            return ec;
                        }
                    }
                }

                ec = ErrorCode.Success;
            }
            catch (Exception exc)
            {
                DataModelSupport.SLogErrorLine(exc, exc.ToString());
                ec = ErrorCode.Internal_UnexpectedException;
            }

            return ec;
        }

        /// <summary>
        /// Retrieves the Art Category asset tree
        /// </summary>
        /// <returns>A list containing the Art Category asset tree</returns>
        public static List<Asset> GetArtCategoryTree()
        {
            // _cs is null before Init, so these tree calls require a prior successful Init.
            return _cs.GetArtCategoryTree();
        }

        /// <summary>
        /// Retrieves the Project Category asset tree
        /// </summary>
        /// <returns>A list containing the Project Category asset tree</returns>
        public static List<Asset> GetProjectCategoryTree()
        {
            return _cs.GetProjectCategoryTree();
        }
    }
}
