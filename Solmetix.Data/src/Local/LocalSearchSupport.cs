/*
 * Runs keyword searches against local SQL databases and turns the result rows into search response
 * items, with one path for images (raster and vector art) and one for projects. Each search picks
 * a database from the source repository and builds a WHERE clause from GetKeywordSql plus
 * collection, category, subcategory, type and asset filters. It then fetches one page with
 * LIMIT/OFFSET, runs follow-up queries per row to resolve collection, subcategory and category
 * names, and finishes with one batch query that attaches tags. Project searches read favorites
 * from the user database through GetUserMetadataFavorites, while image searches take favorites
 * from the request. GetBlobByAssetId separately chooses a database by asset type and collection
 * and reads an asset's rendered blob.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using Solmetix.Common.Data;
using Solmetix.Data.Model;

namespace Solmetix.Data.Local
{
    /// <summary>
    /// Holds only static members and keeps no fields of its own; all state comes from the DbFactory
    /// databases and DataProvider._cs.
    /// </summary>
    public class LocalSearchSupport
    {
        /// <summary>
        /// Returns the rendered blob for an asset, or null when no database applies. The repository
        /// and asset type decide which database is queried, and only PrintShop_Local distinguishes
        /// by asset type.
        /// </summary>
        internal static Byte[] GetBlobByAssetId(EnumAssetType eat, SearchResponseItem.EnumSourceRepository repository, Guid collectionId, Guid assetId)
        {
            Database db = null;
            if (repository == SearchResponseItem.EnumSourceRepository.PrintShop_Local)
            {
                // Raster and vector images first look in a thumbnail database whose collection
                // list contains collectionId, then fall back to the art collection database for
                // the asset.
                if (eat == EnumAssetType.RasterImage || eat == EnumAssetType.VectorImage)
                {
                    // hack for thumbnails -- first chance to find the data in user data (4.1):
                    if (DataProvider._cs != null)
                    {
                        // The three thumbnail sets are tried in a fixed order, Standard, Deluxe,
                        // then Pro, so a collection listed in more than one resolves to the first
                        // match; a null set is skipped rather than searched.
                        if (DataProvider._cs.StandardThumbs != null && DataProvider._cs.StandardThumbs.Contains(collectionId))
                        {
                            db = DbFactory.ThumbsStandard;
                        }
                        else if (DataProvider._cs.DeluxeThumbs != null && DataProvider._cs.DeluxeThumbs.Contains(collectionId))
                        {
                            db = DbFactory.ThumbsDeluxe;
                        }
                        else if (DataProvider._cs.ProThumbs != null && DataProvider._cs.ProThumbs.Contains(collectionId))
                        {
                            db = DbFactory.ThumbsPro;
                        }
                    }
                    // Reached when _cs is null or when no thumbnail set lists the collection.
                    if (db == null)
                    {
                        db = DbFactory.GetArtCollection(collectionId, assetId);
                    }
                }
                else if (eat == EnumAssetType.ProjectSet || eat == EnumAssetType.TemplateGroup)
                {
                    // Project sets and template groups are looked up by type and collection only;
                    // assetId is not passed here.
                    db = DbFactory.GetShippedDatabaseFromAssetTypeAndCollectionId(eat, collectionId);
                }
                else if (eat == EnumAssetType.Project)
                {
                    db = DbFactory.GetProjectCollection(collectionId, assetId);
                }
                else
                {
                    // Any other asset type is logged and ends with db null, so the method returns
                    // null.
                    DataModelSupport.SLogErrorLine(null, String.Empty);
                    db = null;
                }
            }
            else
            {
                // Every repository other than PrintShop_Local, including User and
                // PrintShop_Online, reads from the user data database whatever the asset type.
                db = DbFactory.UserData;
            }

            if (db == null)
            {
                return null;
            }
            else
            {
                // Follows the asset's aRenders reference into RenderedBlobs. The first selected
                // column is the blob length, computed by the database's own length expression, and
                // the second is the blob; getBlobValue receives both to build the byte array.
                return db.getBlobValue("SELECT " + db.sqlBlobLength("rbBlob") + ", rbBlob FROM RenderedBlobs WHERE rbId IN (SELECT aRenders FROM Assets WHERE aAsset = " + db.sqlGuid(assetId) + " );");
            }
        }

        /// <summary>
        /// Convenience overload that takes start and count from the request itself and forwards to
        /// the main overload; size still decides whether a total count is computed.
        /// </summary>
        public static SearchResponse GetArtListByKeywords(SearchRequest searchRequest,
                                                          uint size,
                                                          SearchResponseItem.EnumSourceRepository etr,
                                                          System.Windows.Threading.Dispatcher dispatcher
                                                         )
        {
            // The argument order differs between the overloads: size moves after dispatcher in the
            // called one.
            return GetArtListByKeywords(searchRequest, etr, dispatcher, size, searchRequest.Start, searchRequest.Count);
        }

        /// <summary>
        /// Builds a SQL condition on Assets.aId that holds for assets tagged with every keyword.
        /// Each keyword is upper-cased and passed through SanitizeKeywordData before being placed
        /// inside single quotes. A null list throws when Count is read.
        /// </summary>
        public static string GetKeywordSql(List<string> keywords)
        {
            bool notFirst = true;

            string keywordQuery = string.Empty;
            // One keyword yields a single subquery; the special keyword !ALL, in any letter case,
            // skips tag matching and selects every asset instead.
            if (keywords.Count == 1)
            {
                // eg. !ALL
                if (keywords[0].ToUpper() == "!ALL")
                {
                    return "Assets.aId IS NOT NULL";
                }
                keywordQuery = string.Format("Assets.aId IN " +
                      "(SELECT atAsset FROM AssetTags INNER JOIN Tags ON AssetTags.atTag = Tags.tId " +
                      "WHERE Tags.tText = '{0}')", DataModelSupport.SanitizeKeywordData(keywords[0].ToUpper()));
            }
            else
            {
                // Several keywords are chained with INTERSECT, so only assets carrying all of them
                // remain. For cat and dog the result is Assets.aId IN (SELECT ... DOG INTERSECT
                // SELECT ... CAT), with the later keyword first. An empty list leaves keywordQuery
                // empty and yields Assets.aId IN ().
                foreach (string x in keywords)
                {
                    // notFirst starts true, so this branch runs for the first keyword only and
                    // seeds the query without an INTERSECT.
                    if (notFirst)
                    {
                        keywordQuery = string.Format("SELECT atAsset FROM AssetTags INNER JOIN Tags ON AssetTags.atTag = Tags.tId " +
                                                     "WHERE Tags.tText = '{0}'", DataModelSupport.SanitizeKeywordData(x.ToUpper()));
                        notFirst = false;
                    }
                    else
                    {
                        // Each later keyword is prepended, and the query built so far becomes the
                        // right-hand side of its INTERSECT.
                        keywordQuery = string.Format("SELECT atAsset FROM AssetTags INNER JOIN Tags ON AssetTags.atTag = Tags.tId " +
                                                     "WHERE Tags.tText = '{0}' INTERSECT {1}",
                                                     DataModelSupport.SanitizeKeywordData(x.ToUpper()), keywordQuery);
                    }
                }
                // Only the multi-keyword path needs this wrap; the single-keyword branch already
                // carries the Assets.aId IN prefix.
                keywordQuery = string.Format("Assets.aId IN ({0})", keywordQuery);
            }
            return keywordQuery;
        }

        /// <summary>
        /// Returns the Guids of assets that the user data database marks as favorites, meaning an
        /// ExtendedAttrs row with the favorite key and the exact text TRUE. Query errors are
        /// logged, not thrown, so callers get a list that may be empty.
        /// </summary>
        public static List<Guid> GetUserMetadataFavorites()
        {
            List<Guid> favorites = new List<Guid>();
            Database db = DbFactory.UserData;

            try
            {
                string sql = "SELECT eaAsset FROM ExtendedAttrs WHERE eaKey = " + (int)EnumMetadataKeys.enumFavorite
                        + " AND eaValue = 'TRUE';";
                List<List<Object>> queryResults;
                db.FetchList(sql, out queryResults);
                
                foreach ( List<Object> aResult in queryResults )
                {
                    // The first column is cast straight to Guid; if a cast fails part way, the
                    // Guids already added are still returned.
                    Guid tempGuid = (Guid)aResult[0];
                    favorites.Add(tempGuid);
                }

            }
            catch (Exception ex)
            {
                DataModelSupport.SLogErrorLine(ex, "Unhandled exception in GetUserMetadataFavorites: " + ex.ToString());
            }
            return favorites;
        }

        /// <summary>
        /// Main image search. LocalStatus ends as Succeeded, as ErrorIndeterminate with the
        /// exception, or as InvalidArgument, while several early exits return the response with no
        /// items and the status as constructed. size is a known total: 0 asks this method to
        /// compute ResultSetTotalSize, and any other value is copied into it.
        /// </summary>
        public static SearchResponse GetArtListByKeywords(SearchRequest searchRequest,
                                              SearchResponseItem.EnumSourceRepository etr,
                                              System.Windows.Threading.Dispatcher dispatcher,
                                              uint size, uint start, uint count)
        {
            Database db;

            // User searches run on the user data database; both PrintShop repositories share the
            // metadata database and differ only in which collection ids restrict the query.
            if (etr == SearchResponseItem.EnumSourceRepository.User)
            {
                db = DbFactory.UserData;
            }
            else if (etr == SearchResponseItem.EnumSourceRepository.PrintShop_Local ||
                     etr == SearchResponseItem.EnumSourceRepository.PrintShop_Online)
            {
                db = DbFactory.Metadata;
            }
            else
            {
                db = null;
            }

            SearchResponse searchResponse = new SearchResponse(searchRequest);

            // Set before validation, so even early returns report the requested start.
            searchResponse.RangeStartIndex = start;

            if (searchRequest.IsValid())
            {
                // An unrecognised repository gives no database, so the response comes back empty
                // with its status unchanged.
                if (db == null)
                {
                    return searchResponse;
                }

                try
                {
                    StringBuilder collectionsString = new StringBuilder(1024);
                    // More than one collection, category or subcategory value is not supported;
                    // each such request returns an empty response rather than choosing one value.
                    if (searchRequest.CollectionsFilter != null && searchRequest.CollectionsFilter.Count > 1)
                    {
                        // sui/sdk 4.1
                        // SOLO clipart service boolean algebra of filters currently pick firs of multi list
                        // therefore passing in more than 1
                        return searchResponse;
                    }
                    else if (searchRequest.CategoriesFilter != null && searchRequest.CategoriesFilter.Count > 1)
                    {
                        return searchResponse;
                    }
                    else if (searchRequest.SubcategoriesFilter != null && searchRequest.SubcategoriesFilter.Count > 1)
                    {
                        return searchResponse;
                    }
                    else if (searchRequest.CollectionsFilter != null && searchRequest.CollectionsFilter.Count == 1
                            && searchRequest.CollectionsFilter[0] != Guid.Empty)
                    {
                        // A single non-empty collection limits rows to arcs whose graph is rooted
                        // at that collection's asset; Guid.Empty counts as no filter.
                        collectionsString.AppendFormat(" AND gaGraph IN (SELECT grId FROM GraphRoot WHERE grAsset IN (SELECT aId FROM Assets WHERE aAsset = {0}))",
                                                       db.sqlGuid(searchRequest.CollectionsFilter[0]));
                    }
                    else if (etr == SearchResponseItem.EnumSourceRepository.PrintShop_Local)
                    {
                        // Without a collection filter, local and online searches are limited to
                        // the graphs of their own collection id lists from _cs, while User
                        // searches get no graph limit.
                        collectionsString.Append(" AND gaGraph IN ( SELECT grId FROM GraphRoot WHERE grAsset IN ( " +
                                                 DataProvider._cs.GetLocalArtCollectionAssetIds() + " ))");
                    }
                    else if (etr == SearchResponseItem.EnumSourceRepository.PrintShop_Online)
                    {
                        collectionsString.Append(" AND gaGraph IN ( SELECT grId FROM GraphRoot WHERE grAsset IN ( " +
                                                 DataProvider._cs.GetOnlineArtCollectionAssetIds() + " ))");
                    }

                    // Subcategory wins over category when both are given. A subcategory matches
                    // images whose arc starts at that subcategory.
                    if (searchRequest.SubcategoriesFilter != null && searchRequest.SubcategoriesFilter.Count == 1
                        && searchRequest.SubcategoriesFilter[0] != Guid.Empty)
                    {
                        collectionsString.AppendFormat(" AND gaFrom IN (SELECT aId FROM Assets WHERE aAsset = {0})",
                                                        db.sqlGuid(searchRequest.SubcategoriesFilter[0]));
                    }
                    else if (searchRequest.CategoriesFilter != null && searchRequest.CategoriesFilter.Count == 1
                        && searchRequest.CategoriesFilter[0] != Guid.Empty)
                    {
                        // A category matches images one level further down: arcs that start at any
                        // child of the category node.
                        collectionsString.AppendFormat(" AND gaFrom IN (SELECT gaTo FROM GraphArc WHERE gaFrom IN " +
                                                       "(SELECT aId FROM Assets WHERE aAsset = {0} ))",
                                                       db.sqlGuid(searchRequest.CategoriesFilter[0]));

                    }

                    // Limits rows by the ImageAttributes iaType column. NoFilter and any unlisted
                    // criterion add nothing, and AllButSticker excludes only stickers.
                    switch (searchRequest.FilterBy)
                    {
                        case SearchRequest.EnumFilterCriteria.AllButSticker:
                            collectionsString.Append(" AND iaType != " + (int)EnumImageType.Sticker);
                            break;
                        case SearchRequest.EnumFilterCriteria.ClipArt:
                            collectionsString.Append(" AND iaType = " + (int)EnumImageType.ClipArt);
                            break;
                        case SearchRequest.EnumFilterCriteria.ClippedPhoto:
                            collectionsString.Append(" AND iaType = " + (int)EnumImageType.ClippedPhoto);
                            break;
                        case SearchRequest.EnumFilterCriteria.Photo:
                            collectionsString.Append(" AND iaType = " + (int)EnumImageType.Photo);
                            break;
                        case SearchRequest.EnumFilterCriteria.Sticker:
                            collectionsString.Append(" AND iaType = " + (int)EnumImageType.Sticker);
                            break;
                        default:
                            // nothing
                            break;
                    }


                    if (searchRequest.AssetsFilter != null)
                    {
                        // A non-null but empty asset list means no asset can match, so an empty
                        // response returns without querying; a null list adds no asset limit.
                        if (searchRequest.AssetsFilter.Count == 0)
                        {
                            return searchResponse;
                        }
                        StringBuilder sbAssets = new StringBuilder(searchRequest.AssetsFilter.Count * 40);
                        foreach (Guid assetId in searchRequest.AssetsFilter)
                        {
                            sbAssets.AppendFormat(",{0}", db.sqlGuid(assetId));
                        }
                        // Each Guid is appended with a leading comma, and Substring(1) drops the
                        // first comma, so two ids become ",a,b" trimmed to "a,b" for the IN list.
                        collectionsString.AppendFormat(" AND aAsset IN ({0})", sbAssets.ToString().Substring(1));
                    }

                    string assetTypes;
                    if (searchRequest.AssetTypes == null || searchRequest.AssetTypes.Count == 0)
                    {
                        // sui 4.1
                        // unspec indicates "working with Rasters OR Vectors," as opposed to only Rasters
                        assetTypes = "" + (int)EnumAssetType.RasterImage + ", " + (int)EnumAssetType.VectorImage;
                    }
                    else
                    {
                        // Only the first one or two requested types reach the IN list; a third or
                        // later entry is not included.
                        assetTypes = string.Empty + (int)searchRequest.AssetTypes[0];
                        if (searchRequest.AssetTypes.Count > 1)
                        {
                            assetTypes += ", " + (int)searchRequest.AssetTypes[1];
                        }
                    }

                    // The result loop reads these columns by position: 0 internal id, 1 Guid, 4
                    // graph id, 5 arc source, 14 rotation text and 15 crop text.
                    string baseQuery = "SELECT aId, aAsset, aType, aFriendly, gaGraph, gaFrom, iaFilename, iaWidth, iaHeight, " +
                                        "iaUnit, iaFormat, iaType, iaSize, iaLastUsed, rotation.eaValue, crop.eaValue";
                    // The two left joins keep assets that lack a rotation or crop attribute and
                    // give null in columns 14 and 15. GraphArc is joined as a plain cross join
                    // that aId = gaTo then constrains.
                    string common = String.Format(" FROM Assets LEFT OUTER JOIN ExtendedAttrs rotation ON Assets.aAsset = rotation.eaAsset AND rotation.eaKey = {0}" +
                                              " LEFT OUTER JOIN ExtendedAttrs crop ON Assets.aAsset = crop.eaAsset AND crop.eaKey = {1}" +
                                              ", GraphArc", (int)EnumMetadataKeys.enumRotation, (int)EnumMetadataKeys.enumCrop);
                    // Full filter: the asset must have an ImageAttributes row and an incoming arc,
                    // be of an allowed type, match the keywords and satisfy every appended
                    // condition.
                    string whereClause = string.Format("{0}, ImageAttributes WHERE aId = iaAsset AND aId = gaTo AND aType IN ({1}) AND {2}{3}",
                                                      common, assetTypes, GetKeywordSql(searchRequest.Keywords), collectionsString.ToString());
                    // Same as whereClause but without ImageAttributes; it is used only for
                    // counting, and only when no iaType condition was appended.
                    string resultsCountQuery = string.Format("{0} WHERE aId = gaTo AND aType IN ({1}) AND {2}{3}", common,
                                             assetTypes, GetKeywordSql(searchRequest.Keywords), collectionsString.ToString());


                    string query = baseQuery + whereClause;

                    // Only User searches are ordered, most recently used first; other repositories
                    // get no explicit order.
                    if (SearchResponseItem.EnumSourceRepository.User == etr)
                    {
                        query += " ORDER BY iaLastUsed DESC"; // special case for clipart documents for now!
                    }
                    // Paging skips start rows and returns at most count, so start 40 with count 20
                    // gives rows 41 to 60 of the filtered set.
                    query = query + " LIMIT " + count + " OFFSET " + start + ";";

                    DataModelSupport.SLogInfoLine(searchRequest, "LOCAL SEARCH: " + query);

                    List<List<Object>> itemMetaData;
                    db.FetchList(query, out itemMetaData);

                    // A size of 0 means the caller does not know the total.
                    if (size == 0)
                    {
                        // A short page means this is the last page, so the total is start plus
                        // the rows on this page. For example, start 40 with 5 rows reports a total
                        // of 45.
                        if (count > itemMetaData.Count)
                        {
                            // optimization for late pages
                            searchResponse.ResultSetTotalSize = start + (UInt32)itemMetaData.Count;
                        }
                        else
                        {

                            string resultCountQuery;
                            // With NoFilter there is no iaType condition, so the count query
                            // without the ImageAttributes join is enough; any other filter uses
                            // whereClause because its condition may name iaType.
                            if (searchRequest.FilterBy == SearchRequest.EnumFilterCriteria.NoFilter)
                            {
                                resultCountQuery = "SELECT COUNT(*) " + resultsCountQuery + ";";
                            }
                            else
                            {
                                resultCountQuery = "SELECT COUNT(*) " + whereClause + ";";
                            }

                            searchResponse.ResultSetTotalSize = (UInt32)db.getIntValue(resultCountQuery);
                        }
                    }
                    else
                    {
                        // A nonzero size is reported unchanged as the total, with no counting.
                        searchResponse.ResultSetTotalSize = size;
                    }

                    // searchResultsCount counts every fetched row, duplicates included, and only
                    // gates the tag query; pageResultsIndex counts the kept items and numbers
                    // them.
                    UInt32 searchResultsCount = 0;
                    UInt32 pageResultsIndex = 0;

                    StringBuilder sbAssetIds = new StringBuilder(itemMetaData.Count * 40);
                    Dictionary<Int64, ImageSearchResponseItem> imagesHash = new Dictionary<Int64, ImageSearchResponseItem>();
                    // Rows whose Guid is in the request's favorites move to the front. LINQ
                    // ordering is stable, so each group keeps the order the rows arrived in (last
                    // used first for User), and the reordering happens within this page only.
                    foreach (List<Object> list in itemMetaData.OrderByDescending(l => searchRequest.Favorites.Contains((Guid)l[1])))
                    {
                        searchResultsCount++;
                        ImageSearchResponseItem imageSearchResponseItem = new ImageSearchResponseItem();

                        Int64 assetInternalId = DataModelSupport.GetLongVal(list[0]);
                        // An internal id can appear twice, for example when an image sits on more
                        // than one arc. Only its first row is kept; later rows are skipped.
                        if (imagesHash.ContainsKey(assetInternalId))
                        {
                            continue;
                        }
                        imagesHash.Add(assetInternalId, imageSearchResponseItem);

                        // Columns are read by position from baseQuery. Casts such as (double) and
                        // (Int64) need the provider to return exactly those types, and a mismatch
                        // throws, ending the search as ErrorIndeterminate.
                        imageSearchResponseItem.Id = (Guid)list[1];
                        sbAssetIds.Append(string.Format(",{0}", assetInternalId));
                        imageSearchResponseItem.AssetType = (EnumAssetType)DataModelSupport.GetLongVal(list[2]);
                        imageSearchResponseItem.Metadata.FriendlyName = list[3] as string;  // Can handle 'null'
                        imageSearchResponseItem.OriginalFilename = (string)list[6];
                        imageSearchResponseItem.ImageWidth = (double)list[7];
                        imageSearchResponseItem.ImageHeight = (double)list[8];
                        imageSearchResponseItem.ImageUnit = (EnumMeasurementUnit)DataModelSupport.GetLongVal(list[9]);
                        imageSearchResponseItem.ImageFormat = (EnumImageFormat)DataModelSupport.GetLongVal(list[10]);
                        imageSearchResponseItem.ImageType = (EnumImageType)DataModelSupport.GetLongVal(list[11]);
                        imageSearchResponseItem.Size = (Int64)list[12];
                        imageSearchResponseItem.LastUsed = (Int64)list[13];

                        Double tempDouble;
                        // Rotation text that is missing or not a number, parsed in the current
                        // culture, gives an angle of 0.
                        imageSearchResponseItem.RotationAngle = Double.TryParse(list[14] as string, out tempDouble) ? tempDouble : 0; // Can handle 'null'
                        imageSearchResponseItem.Crop = CropData.Create(list[15] as string);  // Can handle 'null'

                        // gaGraph points to a GraphRoot row whose grAsset is the collection's
                        // internal id; -1 is treated as no collection and leaves the collection
                        // fields unset.
                        Int64 collectionInternalId = db.getIntValue("SELECT grAsset FROM GraphRoot WHERE grId = " +
                                                                         DataModelSupport.GetLongVal(list[4]) + ";");
                        if (-1 != collectionInternalId)
                        {
                            imageSearchResponseItem.Metadata.Collection = db.getGuidValue("SELECT aAsset FROM Assets WHERE aId = " + collectionInternalId + ";");
                            imageSearchResponseItem.Metadata.CollectionName = db.getStringValue("SELECT aFriendly FROM Assets WHERE aId = " + collectionInternalId + ";");
                        }

                        // gaFrom is the node the image hangs under, read as the subcategory. That
                        // node's own incoming arc gives the category, so the path runs collection
                        // root, category, subcategory, image.
                        Int64 subcategoryInternalId = DataModelSupport.GetLongVal(list[5]);
                        if (-1 != subcategoryInternalId)
                        {
                            imageSearchResponseItem.Metadata.Subcategory = db.getGuidValue("SELECT aAsset FROM Assets WHERE aId = " + subcategoryInternalId + ";");
                            imageSearchResponseItem.Metadata.SubcategoryName = db.getStringValue("SELECT aFriendly FROM Assets WHERE aId = " + subcategoryInternalId + ";");
                            // For Clipart it should have 1,1,1 hierarchy not 1,*,1, UNFILED should go into uncategorized
                            Int64 categoryInternalId = db.getIntValue("SELECT gaFrom FROM GraphArc WHERE gaTo = " + subcategoryInternalId + ";");
                            // With no parent arc (-1) the category fields stay unset, while the
                            // subcategory fields are kept.
                            if (-1 != categoryInternalId)
                            {
                                imageSearchResponseItem.Metadata.Category = db.getGuidValue("SELECT aAsset FROM Assets WHERE aId = " + categoryInternalId + ";");
                                imageSearchResponseItem.Metadata.CategoryName = db.getStringValue("SELECT aFriendly FROM Assets WHERE aId = " + categoryInternalId + ";");
                            }
                        }
                        // ResultSetIndex is the position in the whole result and ResultPageIndex
                        // the position in this page; with start 20, the third kept item gets 22
                        // and 2.
                        imageSearchResponseItem.ResultSetIndex = start + pageResultsIndex;
                        imageSearchResponseItem.ResultPageIndex = pageResultsIndex++;
                        imageSearchResponseItem.SourceRepository = etr;

                        searchResponse.Items.Add(imageSearchResponseItem);
                    }

                    // Neither orientation nor facet data is computed locally, so both are empty
                    // arrays.
                    searchResponse.PortraitOrientationFiltered = new bool[0];
                    searchResponse.FacetCountFiltered = new int[0];

                    if (searchResponse.Items.Count > 0)
                    {
                        // RangeEndIndex is inclusive, so start 40 with 5 items gives 44; with no
                        // items it is left unset.
                        searchResponse.RangeEndIndex = (searchResponse.RangeStartIndex + (UInt32)searchResponse.Items.Count - 1);
                    }

                    // fill keywords
                    if (searchResultsCount > 0)
                    {
                        // optimize here to only retrieve needed keywords based on set size
                        query = string.Format("select aAsset, atAsset, tFriendly, tSystem from Assets, AssetTags, Tags " +
                                              "WHERE aId = atAsset AND tId = atTag AND atAsset in ({0});", sbAssetIds.ToString().Substring(1));

                        // One batch query fetches the tags of every kept image. searchResultsCount
                        // > 0 means the first row was kept, so sbAssetIds holds at least one id
                        // before Substring(1) drops its leading comma.
                        db.FetchList(query, out itemMetaData);

                        foreach (List<Object> aResult in itemMetaData)
                        {
                            Guid assetGuid = (Guid)aResult[0];
                            Int64 assetIntId = DataModelSupport.GetLongVal(aResult[1]);
                            String tag = (String)aResult[2];
                            Boolean systemTag = (Boolean)aResult[3];

                            // Tag rows are matched back to items by internal id through
                            // imagesHash, which holds exactly the ids placed in the IN list.
                            ImageSearchResponseItem image = imagesHash[assetIntId];
                            if (image != null)
                            {
                                // System tags (tSystem true) go to Keywords and user tags go to
                                // Tags.
                                if (systemTag)
                                {
                                    image.Metadata.Keywords.Add(tag);
                                }
                                else
                                {
                                    image.Metadata.Tags.Add(tag);
                                }
                            }
                        }
                    }
                    // Reached only when every query and cast above succeeded.
                    searchResponse.LocalStatus = EnumSearchResultStatus.Succeeded;
                }
                catch (Exception e)
                {
                    // Any failure, such as a database error or a bad cast, ends here; items
                    // already added stay in the response.
                    searchResponse.LocalStatus = EnumSearchResultStatus.ErrorIndeterminate;
                    searchResponse.Exception = e;
                }
            }
            else
            {
                // An invalid request runs no query at all.
                searchResponse.LocalStatus = EnumSearchResultStatus.InvalidArgument;
            }

            return searchResponse;
        }


        /// <summary>
        /// Project search, parallel to the image search but over ProjectAttributes. It matches
        /// Project and ProjectReference assets, can filter by project classification, requires a
        /// single collection filter to name a ProjectCollection, and sets each item's Favorite flag
        /// from the user database instead of reordering rows. Unlike the image search, size 0
        /// always runs the COUNT query.
        /// </summary>
        public static SearchResponse GetProjectListByKeywords(SearchRequest searchRequest,
                                                      SearchResponseItem.EnumSourceRepository etr,
                                                      System.Windows.Threading.Dispatcher dispatcher,
                                                      uint size, uint start, uint count)
        {
            SearchResponse searchResponse = new SearchResponse(searchRequest);
            searchResponse.RangeStartIndex = start;
            Database db = null;
            if (etr == SearchResponseItem.EnumSourceRepository.User)
            {
                db = DbFactory.UserData;
            }
            else if (etr == SearchResponseItem.EnumSourceRepository.PrintShop_Local ||
                     etr == SearchResponseItem.EnumSourceRepository.PrintShop_Online)
            {
                db = DbFactory.Metadata;
            }
            else
            {
                db = null;
            }

            // Here the database check comes before validation, so an unknown repository returns
            // without InvalidArgument even when the request is invalid.
            if (db == null)
            {
                return searchResponse;
            }

            if (searchRequest.IsValid())
            {
                try
                {
                    StringBuilder collectionsString = new StringBuilder(1024);
                    if (searchRequest.CollectionsFilter != null && searchRequest.CollectionsFilter.Count > 1)
                    {
                        // sui/sdk 4.1
                        // SOLO clipart service boolean algebra of filters currently pick firs of multi list
                        // therefore passing in more than 1
                        return searchResponse;
                    }
                    else if (searchRequest.CategoriesFilter != null && searchRequest.CategoriesFilter.Count > 1)
                    {
                        return searchResponse;
                    }
                    else if (searchRequest.SubcategoriesFilter != null && searchRequest.SubcategoriesFilter.Count > 1)
                    {
                        return searchResponse;
                    }

                    // Project searches ignore the request's AssetTypes and FilterBy; both project
                    // kinds are always included.
                    string assetTypes = (Int64)EnumAssetType.ProjectReference + ", " + (Int64)EnumAssetType.Project;
                    // A non-empty ProjectClassification keeps only projects whose paClass matches
                    // it.
                    if (searchRequest.ProjectClassification != Guid.Empty)
                    {
                        collectionsString.AppendFormat(" AND paClass = {0}", db.sqlGuid(searchRequest.ProjectClassification));
                    }
                    // If there's a collection then check that it is of the correct type before going any further
                    if (searchRequest.CollectionsFilter != null && searchRequest.CollectionsFilter.Count == 1
                         && searchRequest.CollectionsFilter[0] != Guid.Empty)
                    {
                        // Only return properly of existing project collection
                        EnumAssetType eat = SearchService.getAssetType(db, searchRequest.CollectionsFilter[0]);
                        // A collection Guid that is not a project collection returns an empty
                        // response instead of querying.
                        if (eat != EnumAssetType.ProjectCollection)
                        {
                            return searchResponse;
                        }
                    }

                    // If the user specified a project collection then we know by now that it is of the correct type
                    // and therefore the next conditional will succeed.
                    if (searchRequest.CollectionsFilter != null && searchRequest.CollectionsFilter.Count == 1
                        && searchRequest.CollectionsFilter[0] != Guid.Empty)
                    {
                        // Same graph restriction as the image search, with the project collection
                        // id lists from _cs used for unfiltered local and online searches.
                        collectionsString.AppendFormat(" AND gaGraph IN (SELECT grId FROM GraphRoot WHERE grAsset IN (SELECT aId FROM Assets WHERE aAsset = {0}))",
                                                       db.sqlGuid(searchRequest.CollectionsFilter[0]));
                    }
                    else if (etr == SearchResponseItem.EnumSourceRepository.PrintShop_Local)
                    {
                        collectionsString.Append(" AND gaGraph IN ( SELECT grId FROM GraphRoot WHERE grAsset IN ( " +
                                                 DataProvider._cs.GetLocalProjectCollectionAssetIds() + " ))");
                    }
                    else if (etr == SearchResponseItem.EnumSourceRepository.PrintShop_Online)
                    {
                        collectionsString.Append(" AND gaGraph IN ( SELECT grId FROM GraphRoot WHERE grAsset IN ( " +
                                                 DataProvider._cs.GetOnlineProjectCollectionAssetIds() + " ))");
                    }
                    // Subcategory wins over category here too, with the same two-level rule for
                    // categories as in the image search.
                    if (searchRequest.SubcategoriesFilter != null && searchRequest.SubcategoriesFilter.Count == 1
                        && searchRequest.SubcategoriesFilter[0] != Guid.Empty)
                    {
                        collectionsString.AppendFormat(" AND gaFrom IN (SELECT aId FROM Assets WHERE aAsset = {0})",
                                                        db.sqlGuid(searchRequest.SubcategoriesFilter[0]));
                    }
                    else if (searchRequest.CategoriesFilter != null && searchRequest.CategoriesFilter.Count == 1
                        && searchRequest.CategoriesFilter[0] != Guid.Empty)
                    {
                        collectionsString.AppendFormat(" AND gaFrom IN (SELECT gaTo FROM GraphArc WHERE gaFrom IN " +
                                                       "(SELECT aId FROM Assets WHERE aAsset = {0} ))",
                                                       db.sqlGuid(searchRequest.CategoriesFilter[0]));

                    }


                    // Same asset list handling as the image search: an empty list returns nothing
                    // and a null list adds no limit.
                    if (searchRequest.AssetsFilter != null)
                    {
                        if (searchRequest.AssetsFilter.Count == 0)
                        {
                            return searchResponse;
                        }
                        StringBuilder sbAssets = new StringBuilder(searchRequest.AssetsFilter.Count * 40);
                        foreach (Guid assetId in searchRequest.AssetsFilter)
                        {
                            sbAssets.AppendFormat(",{0}", db.sqlGuid(assetId));
                        }
                        collectionsString.AppendFormat(" AND aAsset IN ({0})", sbAssets.ToString().Substring(1));
                    }

                    // The loop reads these columns by position: 6 version, 7 location, 8
                    // classification Guid, 10 paperstock Guid and 12 last used.
                    string baseQuery = "SELECT aId, aAsset, aType, aFriendly, gaGraph, gaFrom, paVersion, paLocation, paClass, " +
                                       "paLayout, paPaperstock, paDescription, paLastUsed";
                    // The inner joins require each project to have a ProjectAttributes row and an
                    // incoming arc.
                    string whereClause = string.Format(" FROM Assets, GraphArc, ProjectAttributes WHERE aId = paAsset AND aId = gaTo " +
                                                       "AND aType IN ({0}) AND {1}{2}", assetTypes, GetKeywordSql(searchRequest.Keywords), collectionsString.ToString());
                    string query = string.Format(baseQuery + whereClause);
                    if (collectionsString.Length > 0)
                    {
                        query += collectionsString.ToString();
                    }

                    // User searches list the most recently used project first.
                    if (SearchResponseItem.EnumSourceRepository.User == etr)
                    {
                        query += " ORDER BY paLastUsed DESC"; // special case for clipart documents for now!
                    }
                    query = query + " LIMIT " + count + " OFFSET " + start + ";";
                    List<List<Object>> itemMetaData;
                    db.FetchList(query, out itemMetaData);

                    // There is no short-page shortcut here: with size 0 the total always comes
                    // from a COUNT over the full whereClause.
                    if (size == 0)
                    {
                        string resultCountQuery = "SELECT COUNT(*) " + whereClause + ";";
                        searchResponse.ResultSetTotalSize = (UInt32)db.getIntValue(resultCountQuery);
                    }
                    else
                    {
                        searchResponse.ResultSetTotalSize = size;
                    }

                    // Optimize here - favorites could be a string builder and we'd check for ...
                    // ... this -> string.Concat(guid.ToRfc1442String(), ',')  Why?  b/c guid are word alignedcon cat is ...
                    // ... fast but requires a pointer (even so it's safe.)
                    // NOTE: We're NOT holding a db query here around user metadata -- it's in 2 different DBs and sql doesn't really support that.
                    List<Guid> favorites = GetUserMetadataFavorites();

                    // Builds the id list for the later tag query from the fetched rows, before the
                    // loop below skips any duplicate.
                    StringBuilder sbAssetIds = DataModelSupport.BuildAssetIdList<Int64>(ref itemMetaData);

                    UInt32 searchResultsCount = 0;
                    UInt32 pageResultsIndex = 0;

                    Dictionary<Int64, ProjectSearchResponseItem> imagesHash = new Dictionary<Int64, ProjectSearchResponseItem>();

                    // Rows keep the order they arrived in; favorites are flagged, not moved.
                    foreach (List<Object> list in itemMetaData)
                    {
                        searchResultsCount++;
                        ProjectSearchResponseItem projectSearchResponseItem = new ProjectSearchResponseItem();
                        // Cast directly to Int64, unlike the image loop, which uses GetLongVal.
                        Int64 assetInternalId = (Int64)list[0];
                        // A project on more than one arc keeps only its first row.
                        if (imagesHash.ContainsKey(assetInternalId))
                        {
                            continue;
                        }
                        imagesHash.Add(assetInternalId, projectSearchResponseItem);

                        projectSearchResponseItem.Id = (Guid)list[1];
                        projectSearchResponseItem.AssetType = (EnumAssetType)(Int64)list[2];
                        // Makes sure Metadata exists before the collection, category and favorite
                        // fields are written.
                        if (projectSearchResponseItem.Metadata == null)
                        {
                            projectSearchResponseItem.Metadata = new Metadata();
                        }

                        // Same lookups as the image search: the graph root gives the collection
                        // and the arc source gives the subcategory, with -1 meaning not found.
                        Int64 collectionInternalId = db.getLongValue("SELECT grAsset FROM GraphRoot WHERE grId = " + (Int64)list[4] + ";");
                        if (collectionInternalId != -1)
                        {
                            projectSearchResponseItem.Metadata.Collection = db.getGuidValue("SELECT aAsset FROM Assets WHERE aId = " + collectionInternalId + ";");
                            projectSearchResponseItem.Metadata.CollectionName = db.getStringValue("SELECT aFriendly FROM Assets WHERE aId = " + collectionInternalId + ";");
                        }

                        Int64 categoryOrSubcategoryInternalId = (Int64)list[5];
                        if (categoryOrSubcategoryInternalId != -1)
                        {
                            projectSearchResponseItem.Metadata.Subcategory = db.getGuidValue("SELECT aAsset FROM Assets WHERE aId = " + categoryOrSubcategoryInternalId + ";");
                            projectSearchResponseItem.Metadata.SubcategoryName = db.getStringValue("SELECT aFriendly FROM Assets WHERE aId = " + categoryOrSubcategoryInternalId + ";");
                            // The parent of the arc source fills Category; without one, only the
                            // Subcategory fields are set.
                            Int64 parentInternalId = db.getLongValue("SELECT gaFrom FROM GraphArc WHERE gaTo = " + categoryOrSubcategoryInternalId + ";");
                            if (parentInternalId != -1)
                            {
                                projectSearchResponseItem.Metadata.Category = db.getGuidValue("SELECT aAsset FROM Assets WHERE aId = " + parentInternalId + ";");
                                projectSearchResponseItem.Metadata.CategoryName = db.getStringValue("SELECT aFriendly FROM Assets WHERE aId = " + parentInternalId + ";");
                            }
                        }

                        // favorites was read once for the whole page, so this is an in-memory
                        // check per item.
                        projectSearchResponseItem.Metadata.Favorite = favorites.Contains(projectSearchResponseItem.Id);
                        projectSearchResponseItem.Metadata.FriendlyName = (String)list[3]; // can't be null
                        projectSearchResponseItem.ProjectVersion = (Int64)list[6];
                        projectSearchResponseItem.LastUsed = (Int64)list[12];
                        // A project reference stores the referenced project's id as text under the
                        // enumRefUUID key; the text is looked up by internal id and parsed into
                        // ReferenceProjectGuid.
                        if (projectSearchResponseItem.AssetType == EnumAssetType.ProjectReference)
                        {
                            string refId = db.getStringValue("SELECT ataValue FROM AssetTextAttrs WHERE ataAsset = " + (Int64)list[0] + " AND ataKey = " + (int)EnumMetadataKeys.enumRefUUID + ";");
                            projectSearchResponseItem.ReferenceProjectGuid = DataModelSupport.GuidFromString(refId);
                        }
                        projectSearchResponseItem.ProjectClassification = (Guid)list[8];

                        // Try to retrieve assets for project classification and paper stock
                        if (projectSearchResponseItem.ProjectClassification != Guid.Empty)
                        {
                            // The classification Guid is resolved first as a ProjectClassification
                            // asset and, if not found, as a ProjectType; if neither exists, the
                            // name stays unset.
                            Asset pc = DataProvider._cs.FindAsset(projectSearchResponseItem.ProjectClassification, EnumAssetType.ProjectClassification);
                            if (pc != null)
                            {
                                projectSearchResponseItem.ProjectClassificationName = ((IAssetFriendlyName)pc).FriendlyName;
                            }
                            else
                            {
                                pc = DataProvider._cs.FindAsset(projectSearchResponseItem.ProjectClassification, EnumAssetType.ProjectType);
                                if (pc != null)
                                {
                                    projectSearchResponseItem.ProjectClassificationName = ((IAssetFriendlyName)pc).FriendlyName;
                                }
                            }
                        }

                        // The paperstock name is filled only when the Guid is non-empty and _cs
                        // finds a Paperstock asset for it.
                        projectSearchResponseItem.Paperstock = (Guid)list[10];
                        if (projectSearchResponseItem.Paperstock != Guid.Empty)
                        {
                            Asset ps = DataProvider._cs.FindAsset(projectSearchResponseItem.Paperstock, EnumAssetType.Paperstock);
                            if (ps != null)
                            {
                                projectSearchResponseItem.PaperstockName = ((IAssetFriendlyName)ps).FriendlyName;
                            }
                        }
                        projectSearchResponseItem.ProjectLocation = (string)list[7];

                        // Same numbering as the image search: the whole-result index counts from
                        // start and the page index from 0, over kept rows only.
                        projectSearchResponseItem.ResultSetIndex = start + pageResultsIndex;
                        projectSearchResponseItem.ResultPageIndex = pageResultsIndex++;
                        projectSearchResponseItem.SourceRepository = etr;

                        searchResponse.Items.Add(projectSearchResponseItem);
                    }

                    searchResponse.PortraitOrientationFiltered = new bool[0];
                    searchResponse.FacetCountFiltered = new int[0];

                    if (searchResponse.Items.Count > 0)
                    {
                        searchResponse.RangeEndIndex = (searchResponse.RangeStartIndex + (UInt32)searchResponse.Items.Count - 1);
                    }

                    // fill keywords
                    if (searchResultsCount > 0)
                    {
                        // optimize here to only retrieve needed keywords based on set size
                        query = string.Format("select aAsset, atAsset, tFriendly, tSystem from Assets, AssetTags, Tags " +
                                              "WHERE aId = atAsset AND tId = atTag AND atAsset in ({0});", sbAssetIds.ToString());
                        // Batch tag query for the page; the rows are routed to items through
                        // imagesHash by internal id, with system tags going to Keywords and the
                        // rest to Tags.
                        db.FetchList(query, out itemMetaData);

                        foreach (List<Object> aResult in itemMetaData)
                        {
                            Guid assetGuid = (Guid)aResult[0];
                            Int64 assetIntId = (Int64)aResult[1];
                            String tag = (String)aResult[2];
                            Boolean systemTag = (Boolean)aResult[3];

                            ProjectSearchResponseItem projectSearchResponseItem = imagesHash[assetIntId];
                            if (projectSearchResponseItem != null)
                            {
                                if (systemTag)
                                {
                                    projectSearchResponseItem.Metadata.Keywords.Add(tag);
                                }
                                else
                                {
                                    projectSearchResponseItem.Metadata.Tags.Add(tag);
                                }
                            }
                        }
                    }
                    // Set only after every step has run; an exception instead records
                    // ErrorIndeterminate together with the exception.
                    searchResponse.LocalStatus = EnumSearchResultStatus.Succeeded;
                }
                catch (Exception e)
                {
                    searchResponse.LocalStatus = EnumSearchResultStatus.ErrorIndeterminate;
                    searchResponse.Exception = e;
                }
            }
            else
            {
                // An invalid request runs no query, though the early database check above may
                // already have returned.
                searchResponse.LocalStatus = EnumSearchResultStatus.InvalidArgument;
            }
            return searchResponse;
        }
    }
}
