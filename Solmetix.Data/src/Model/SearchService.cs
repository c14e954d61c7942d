/*
 * Loads assets such as images, user profiles, shapes, projects, template groups, headlines,
 * palettes, paperstocks, print alignments and guides from SQL-backed asset databases. Each loader
 * builds a query string, fetches rows as lists of objects and copies the typed columns onto new
 * asset instances. Most loaders follow the same path: they find rows in Assets, map each Guid to
 * its numeric aId, read per-asset values from the typed attribute tables keyed by that id, and
 * read payload or thumbnail bytes through GetBytes. GetGenericNamedAssets and createAsset form the
 * shared factory that the other regions reuse, and GetGenericChildAssets walks GraphArc edges to
 * load children in stored order. Databases come from DbFactory by collection, by handle or from
 * the user store, and a null database usually yields null.
 */
using System;
using System.Text;
using System.Data;
using System.Collections.Generic;
using System.Windows;

using Solmetix.Common.Data;
using Solmetix.Common.Utilities;
using Solmetix.PrintShop.Resources;
using Solmetix.PrintShop.SKUs;
using static Solmetix.PrintShop.SKUs.Constants;
using SearchResponseItem = Solmetix.Data.Model.ImageSearchResponseItem;
using Solmetix.Data.Online;

namespace Solmetix.Data.Model
{
    /// <summary>
    /// Stateless holder of static query helpers; its only field is productGuid, which
    /// CheckDbReadOperations compares against, so calls need no setup and no ordering beyond what
    /// each method does itself.
    /// </summary>
    public class SearchService
    {
        #region Image Searches

        /// <summary>
        /// Get a single image based on the Collection or ProductId and the Id
        /// </summary>
        /// <param name="collectionId"></param>
        /// <param name="Id"></param>
        /// <param name="eat"></param>
        internal static List<Asset> GetLocalSingleImage(Guid collectionId, Guid Id, EnumAssetType eat)
        {
            // Looks in the art collection database first and falls back to the user database, so
            // the caller cannot tell which store supplied the returned asset.
            List<Asset> ret = null;

            // DbFactory.GetArtCollection may hand back null when nothing matches collectionId and
            // Id, in which case the collection lookup is skipped and only the user database is
            // searched.
            Database db = DbFactory.GetArtCollection(collectionId, Id);
            if (db != null)
            {
                ret = GetSingleImage(Id, eat, db);
            }

            // An empty list is treated the same as null, so an image missing from the collection
            // is retried in DbFactory.UserData; if both miss, the user-data result is what comes
            // back.
            if ((null == ret) || (0 == ret.Count))
            {
                // Check the User database
                ret = GetSingleImage(Id, eat, DbFactory.UserData);
            }

            return ret;
        }


        /// <summary>
        /// Finish getting the Asset attributes - we do not know the asset type until after we
        /// get the attributes, so we cannot fill in the attributes during the attribute
        /// fetch and, so, we will do it here
        /// </summary>
        /// <param name="db"></param>
        /// <param name="a"></param>
        internal static void GetImageAttributes(Database db, ref Asset a)
        {
            // Only assets that implement IAssetImage carry image attributes; any other asset
            // returns here without a database query.
            IAssetImage iai = a as IAssetImage;
            if (null == iai)
            {
                return;
            }

            // ImageAttributes is keyed by the numeric row id aId, not the Guid, so the Guid is
            // first mapped to aId through Assets.
            long value = db.getIntValue(String.Concat("SELECT aId FROM Assets WHERE aAsset = ", db.sqlGuid(a.Id), ";"));

            List<List<object>> lloRenders;

            // The column order of this SELECT fixes the indices read below: 0 filename, 1 width, 2
            // height, 3 unit, 4 format, 5 type, 6 size.
            db.FetchList(string.Concat("SELECT iaFilename, iaWidth, iaHeight, iaUnit, iaFormat, iaType, iaSize, iaLastUsed " +
                " FROM ImageAttributes WHERE iaAsset = ", value, ";"), out lloRenders);

            DataModelSupport.SLogInfoLine(a, "No image attributes for asset of type " + a.AssetType +
                ", Id = " + a.Id + ", Friendly Name = " + a.FriendlyName);

            // Only the first row is used and extra rows for the same asset are ignored; with no
            // rows at all the asset keeps the values it already had.
            if (null != lloRenders)
            {
                if (1 <= lloRenders.Count)
                {
                    // The friendly name is re-read from Assets only when attribute rows exist, so
                    // an asset with no ImageAttributes row keeps its current name.
                    a.FriendlyName          = db.getStringValue(String.Concat("SELECT aFriendly FROM Assets WHERE aId = ",  value, ";"));
                    iai.OriginalFilename    = (string)lloRenders[0][0];
                    // Enum columns go through DataModelSupport.GetLongVal before the cast, but
                    // width, height and size are unboxed directly, so those columns must arrive
                    // boxed as double and long or the cast throws InvalidCastException.
                    iai.ImageFormat         = (EnumImageFormat)     DataModelSupport.GetLongVal(lloRenders[0][4]);
                    iai.ImageHeight         = (double)  lloRenders[0][2];
                    iai.ImageWidth          = (double)  lloRenders[0][1];
                    iai.ImageType           = (EnumImageType)       DataModelSupport.GetLongVal(lloRenders[0][5]);
                    iai.ImageUnit           = (EnumMeasurementUnit) DataModelSupport.GetLongVal(lloRenders[0][3]);
                    iai.Size                = (long)    lloRenders[0][6];

                    // For vector images the as cast yields null, which GetExtendedAttributes
                    // treats as nothing to do, so only raster images get their extended attributes
                    // here.
                    GetExtendedAttributes(db, a as RasterImageAsset);
                }
            }
        }

        /// <summary>
        /// Extended attributes for raster images
        /// </summary>
        /// <param name="db"></param>
        /// <param name="rasterImageAsset"></param>
        private static void GetExtendedAttributes(Database db, RasterImageAsset rasterImageAsset)
        {
            // Bail early if no cookies
            if (rasterImageAsset == null)
            {
                return;
            }

            // Right off the bat, we need a default original size
            rasterImageAsset.OriginalSize = new System.Windows.Size(rasterImageAsset.ImageWidth, rasterImageAsset.ImageHeight);

            // OriginalSize was just defaulted to ImageWidth by ImageHeight before the query runs,
            // so a raster image with no RasterImageOriginalSize row still ends up with a usable
            // size.
            List<List<object>> list;

            // ExtendedAttrs is keyed by the asset Guid in eaAsset, unlike ImageAttributes which
            // uses the numeric aId; each row is a key and a value read back as text.
            db.FetchList(string.Concat("SELECT eaKey, eaValue FROM ExtendedAttrs WHERE eaAsset = ", db.sqlGuid(rasterImageAsset.Id), ";"), out list);

            if ((list != null) && (list.Count > 0))
            {
                foreach (List<object> row in list)
                {
                    EnumExtendedAttributes eea;

                    // Keys are stored as text and parsed into EnumExtendedAttributes by name or by
                    // number; rows whose key does not parse are skipped without error, and numeric
                    // keys outside the handled cases reach the default branch.
                    if (Enum.TryParse(Convert.ToString(row[0]), out eea))
                    {
                        switch (eea)
                        {
                            // The original size is stored as width and height joined by a colon,
                            // so "1200:800" splits into "1200" and "800" and becomes Size(1200,
                            // 800); if either part fails to parse, the default size set above
                            // stays.
                            case EnumExtendedAttributes.RasterImageOriginalSize:
                                // Replace the default original size if available
                                string[] components = Convert.ToString(row[1]).Split(':');

                                double widthValue;
                                double heightValue;

                                if (double.TryParse(components[0], out widthValue) &&
                                    double.TryParse(components[1], out heightValue))
                                {
                                    rasterImageAsset.OriginalSize = new System.Windows.Size(widthValue, heightValue);
                                }
                                break;

                            // Rotation is stored as a decimal string; text that does not parse
                            // leaves RotationAngle at its previous value instead of resetting it.
                            case EnumExtendedAttributes.RasterImageRotationAngle:
                                double doubleValue;

                                if (double.TryParse(Convert.ToString(row[1]), out doubleValue))
                                {
                                    rasterImageAsset.RotationAngle = doubleValue;
                                }
                                break;

                            // The integer effect values all go through GetIntegerAttribute, so a
                            // value that is not a whole number becomes null rather than zero and
                            // the property is cleared.
                            case EnumExtendedAttributes.RasterImageSolarizeValue:
                                rasterImageAsset.SolarizeValue = GetIntegerAttribute(row[1]);
                                break;

                            case EnumExtendedAttributes.RasterImagePosterizeValue:
                                rasterImageAsset.PosterizeValue = GetIntegerAttribute(row[1]);
                                break;

                            case EnumExtendedAttributes.RasterImageEmbossValue:
                                rasterImageAsset.EmbossValue = GetIntegerAttribute(row[1]);
                                break;

                            case EnumExtendedAttributes.RasterImageEdgeDetectBrightness:
                                rasterImageAsset.EdgeDetectBrightness = GetIntegerAttribute(row[1]);
                                break;

                            case EnumExtendedAttributes.RasterImageEdgeDetectThreshold:
                                rasterImageAsset.EdgeDetectThreshold = GetIntegerAttribute(row[1]);
                                break;

                            case EnumExtendedAttributes.RasterImageBrightnessValue:
                                rasterImageAsset.BrightnessValue = GetIntegerAttribute(row[1]);
                                break;

                            case EnumExtendedAttributes.RasterImageContrastValue:
                                rasterImageAsset.ContrastValue = GetIntegerAttribute(row[1]);
                                break;

                            // Crop data goes to CropData.Create as a string; a column value that
                            // is not a string becomes null through the as cast before the call.
                            case EnumExtendedAttributes.RasterImageCropMaskData:
                                rasterImageAsset.Crop = CropData.Create(row[1] as string);
                                break;

                            default:
                                // Nothing here
                                break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Variant for any IAssetImage identified by Guid: it reads the same ExtendedAttrs rows but
        /// applies only the rotation angle and the crop data, so every other key falls to the
        /// default branch.
        /// </summary>
        internal static void GetExtendedAttributes(Database db, Guid assetId, IAssetImage iai)
        {
            List<List<object>> list;

            db.FetchList(string.Concat("SELECT eaKey, eaValue FROM ExtendedAttrs WHERE eaAsset = ", db.sqlGuid(assetId), ";"), out list);

            if ((list != null) && (list.Count > 0))
            {
                foreach (List<object> row in list)
                {
                    EnumExtendedAttributes eea;

                    if (Enum.TryParse(Convert.ToString(row[0]), out eea))
                    {
                        // The value is taken with an as cast, so a non-string column gives null;
                        // double.TryParse then fails and the rotation angle stays unchanged.
                        string val = row[1] as string;
                        switch (eea)
                        {
                            case EnumExtendedAttributes.RasterImageRotationAngle:
                                double doubleValue;

                                if (double.TryParse(val, out doubleValue))
                                {
                                    iai.RotationAngle = doubleValue;
                                }
                                break;


                            case EnumExtendedAttributes.RasterImageCropMaskData:
                                iai.Crop = CropData.Create(val);
                                break;

                            default:
                                // Nothing here
                                break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Turns a stored attribute into int? by parsing its text: "42" gives 42, while "4.5", an
        /// empty string or a null value (which Convert.ToString turns into an empty string) gives
        /// null.
        /// </summary>
        private static int? GetIntegerAttribute(object extendedAttribute)
        {
            int value;

            if (int.TryParse(Convert.ToString(extendedAttribute), out value))
            {
                return value;
            }

            return null;
        }


        // Deals with EnumAssetType.RasterImage or EnumAssetType.VectorImage
        internal static List<Asset> GetSingleImage(Guid Id, EnumAssetType eat, Database db)
        {
            // Check if the database exists
            if (null != db)
            {
                string assetGuidStr = db.sqlGuid(Id);

                List<List<object>> lloDoc;
                // The enum is widened to long so that it concatenates into the SQL as its number
                // rather than as its name.
                long aType = (long)eat;

                // The inner join of Assets to Blobs on aBlobs = bId fetches the payload in the
                // same query, so an image whose blob row is missing yields no rows and the method
                // returns null.
                db.FetchList(string.Concat("SELECT aId, aAsset, aFriendly, bBlob",
                     " FROM Assets, Blobs WHERE aType = ", aType, " AND aBlobs = bId AND aAsset = ", assetGuidStr, ";"), out lloDoc);

                //.. Empty
                if ((null != lloDoc) && (0 < lloDoc.Count))
                {
                    // Only the first matching row is read: column 2 is the friendly name, column 0
                    // the numeric aId used in the next query, and column 3 the payload bytes.
                    string sFriendly = (string)lloDoc[0][2];

                    // Do the others
                    List<List<object>> lloRenders;
                    // ImageAttributes is queried by the numeric aId from the first query, after
                    // GetLongVal converts the boxed value.
                    db.FetchList(String.Concat("SELECT iaFilename, iaWidth, iaHeight, iaUnit, iaFormat, iaType, iaSize, iaLastUsed ",
                        " FROM ImageAttributes WHERE iaAsset = ", DataModelSupport.GetLongVal(lloDoc[0][0]), ";"), out lloRenders);

                    Asset ret;

                    // Only RasterImage and VectorImage produce an instance; for any other eat, ret
                    // stays null, nothing below is filled, and the returned one-element list holds
                    // that null.
                    if (EnumAssetType.RasterImage == eat)
                    {
                        ret = new RasterImageAsset(Id);
                    }
                    else if (EnumAssetType.VectorImage == eat)
                    {
                        ret = new VectorImageAsset(Id);
                    }
                    else
                    {
                        ret = null;
                    }

                    // Fill it in
                    if (null != ret)
                    {
                        ret.FriendlyName = sFriendly;
                    }

                    // The image attributes!!!
                    IAssetBlob iab = ret as IAssetBlob;
                    // The payload comes from column 3 of the joined query, while the thumbnail for
                    // IAssetRender is fetched separately through GetBytes with thumb set to true.
                    if (iab != null)
                    {
                        iab.Blob = (byte[])lloDoc[0][3];
                    }

                    IAssetRender iar = ret as IAssetRender;
                    if (iar != null)
                    {
                        iar.RenderBlob = GetBytes(db, Id, true);
                    }

                    IAssetImage iai = ret as IAssetImage;
                    // Attributes are applied only when at least one ImageAttributes row exists;
                    // unlike GetImageAttributes, this path also copies LastUsed from column 7.
                    if ((null != iai) && (null != lloRenders) && (1 <= lloRenders.Count))
                    {
                        iai.OriginalFilename    = (string)  lloRenders[0][0];
                        iai.ImageWidth          = (double)  lloRenders[0][1];
                        iai.ImageHeight         = (double)  lloRenders[0][2];
                        iai.ImageUnit           = (EnumMeasurementUnit) DataModelSupport.GetLongVal(lloRenders[0][3]);
                        iai.ImageFormat         = (EnumImageFormat)     DataModelSupport.GetLongVal(lloRenders[0][4]);
                        iai.ImageType           = (EnumImageType)       DataModelSupport.GetLongVal(lloRenders[0][5]);
                        iai.Size                = (long) lloRenders[0][6];
                        iai.LastUsed            = (long) lloRenders[0][7];

                        // The as cast gives null for vector images, so GetExtendedAttributes
                        // returns at once and only raster images get their extended attributes.
                        GetExtendedAttributes(db, ret as RasterImageAsset);
                    }

                    // On this path the result is a single-element list; the null return below
                    // covers a null database or an asset that the join did not find.
                    return new List<Asset>(new Asset[] { ret });
                }
            }

            return null;
        }

        // Deals with EnumAssetType.RasterImage or EnumAssetType.VectorImage
        internal static List<Asset> GetSingleImage(ImageSearchResponseItem item)
        {
            // Builds an image asset from an online search response instead of a database: the
            // metadata comes from the item and the image bytes are downloaded.
            if (null != item)
            {
                // Create the container
                ImageAsset ret;

                // Raster images get OriginalSize preset from the item's width and height because
                // no extended attributes are read on this path; any asset type other than raster
                // or vector returns null.
                if (EnumAssetType.VectorImage == item.AssetType)
                {
                    ret = new VectorImageAsset(item.Id);
                }
                else if (EnumAssetType.RasterImage == item.AssetType)
                {
                    ret = new RasterImageAsset(item.Id)
                    {
                        OriginalSize = new Size(item.ImageWidth, item.ImageHeight)
                    };
                }
                else
                {
                    return null;
                }

                // Fill it in
                {
                    List<Asset> lst = new List<Asset>();
                    // The worker is disposed by the using block right after the single download,
                    // which receives the item's collection and original filename.
                    using (var worker = new Solmetix.Data.Online.OnlineServerSupport.DownloadFileWorker())
                    {
                        ret.Blob = worker.DownloadImage(item.Metadata.Collection, item.OriginalFilename, false);
                    }
                    // item.Metadata is dereferenced both for the download and for the friendly
                    // name, so a response item must carry Metadata.
                    ret.FriendlyName = item.Metadata.FriendlyName;
                    ret.ImageFormat = item.ImageFormat;
                    ret.ImageHeight = item.ImageHeight;
                    ret.ImageType = item.ImageType;
                    ret.ImageUnit = item.ImageUnit;
                    ret.ImageWidth = item.ImageWidth;
                    ret.OriginalFilename = item.OriginalFilename;
                    ret.Size = item.Size;

                    lst.Add(ret);
                    return lst;
                }
            }

            return null;
        }

        #endregion

        #region User Profile

        // Legacy file EnumAssetType.UserProfile
        internal static List<Asset> GetUserProfiles(Database db)
        {
            // Check if the database exists
            if (null != db)
            {
                // First get all the asset IDs, and then load all their images into a dictionary.
                List<List<object>> texUP;
                // Column 3 (aBlobs) is fetched only to decide, for each profile, whether a payload
                // exists; null or -1 there means no blob is loaded.
                db.FetchList(string.Concat("SELECT aId, aAsset, aFriendly, aBlobs FROM Assets WHERE aType = ", (long)EnumAssetType.UserProfile, ";"), out texUP);

                //.. Empty
                if ((null != texUP) && (0 < texUP.Count))
                {
                    List<Asset> lstRet = new List<Asset>();
                    // The numeric aId values from column 0 are joined into the text placed inside
                    // the IN ( ) clause below, so one query serves all profiles instead of one
                    // query per profile.
                    string sIdList = DataModelSupport.LongListFromObjectList(db, texUP, 0);
                    List<List<object>> lloAttrs;

                    // Every text attribute of every profile, limited to the listed keys, comes
                    // back in one batch; values are later matched in memory by asset id and key
                    // through GetStringAttributeFromObjectList.
                    db.FetchList(string.Concat("SELECT ataAsset, ataKey, ataValue FROM AssetTextAttrs WHERE ataKey IN ( ",
                        (long)EnumAssetAttr.ProfileAssocAddress1, ", ", (long)EnumAssetAttr.ProfileAssocAddress2, ", ", (long)EnumAssetAttr.ProfileAssocCity, ", ",
                        (long)EnumAssetAttr.ProfileAssocCompany, ", ", (long)EnumAssetAttr.ProfileAssocCountry, ", ", (long)EnumAssetAttr.ProfileAssocEmail, ", ",
                        (long)EnumAssetAttr.ProfileAssocFax, ", ", 2L, ", ", (long)EnumAssetAttr.ProfileAssocFirstName, ", ", (long)EnumAssetAttr.ProfileAssocLastName, ", ",
                        (long)EnumAssetAttr.ProfileAssocPhone1, ", ", (long)EnumAssetAttr.ProfileAssocPhone2, ", ", (long)EnumAssetAttr.ProfileAssocState, ", ",
                        (long)EnumAssetAttr.ProfileAssocTitle, ", ", (long)EnumAssetAttr.ProfileAssocUrl, ", ", (long)EnumAssetAttr.ProfileAssocZip, ", ",
                        (long)EnumAssetAttr.ProfileImageCollectionAssetGuid, ", ", (long)EnumAssetAttr.ProfileImageImageAssetGuid, ", ", (long)EnumAssetAttr.ProfileImageFriendlyName,
                        " ) AND ataAsset IN ( ", sIdList, " );"), out lloAttrs);

                    // Each Assets row becomes one UserProfileAsset: column 0 is the numeric id
                    // used to look up its attributes and column 1 its Guid.
                    foreach (List<object> llo in texUP)
                    {
                        long lLocal = (long)llo[0];

                        // Various
                        Guid gLocal = (Guid)llo[1];
                        UserProfileAsset upaLocal = new UserProfileAsset(gLocal);
                        upaLocal.FriendlyName = (string)llo[2];

                        // The blob ...
                        if (null != llo[3] && -1 != (long)llo[3])
                        {
                            // The payload is read through GetBytes by the profile's Guid rather
                            // than through the aBlobs value already held in the row.
                            upaLocal.Blob = GetBytes(db, gLocal, false);
                        }

                        // The attributes!!!
                        upaLocal.Address1   = GetStringAttributeFromObjectList(lloAttrs, lLocal, (long)EnumAssetAttr.ProfileAssocAddress1);
                        // A missing attribute becomes an empty string rather than null, because
                        // GetStringAttributeFromObjectList starts from an empty string.
                        upaLocal.Address2   = GetStringAttributeFromObjectList(lloAttrs, lLocal, (long)EnumAssetAttr.ProfileAssocAddress2);
                        upaLocal.City       = GetStringAttributeFromObjectList(lloAttrs, lLocal, (long)EnumAssetAttr.ProfileAssocCity);
                        upaLocal.Company    = GetStringAttributeFromObjectList(lloAttrs, lLocal, (long)EnumAssetAttr.ProfileAssocCompany);
                        upaLocal.Country    = GetStringAttributeFromObjectList(lloAttrs, lLocal, (long)EnumAssetAttr.ProfileAssocCountry);
                        upaLocal.Email      = GetStringAttributeFromObjectList(lloAttrs, lLocal, (long)EnumAssetAttr.ProfileAssocEmail);
                        upaLocal.Fax        = GetStringAttributeFromObjectList(lloAttrs, lLocal, (long)EnumAssetAttr.ProfileAssocFax);
                        upaLocal.FirstName  = GetStringAttributeFromObjectList(lloAttrs, lLocal, (long)EnumAssetAttr.ProfileAssocFirstName);
                        upaLocal.LastName   = GetStringAttributeFromObjectList(lloAttrs, lLocal, (long)EnumAssetAttr.ProfileAssocLastName);
                        upaLocal.Phone1     = GetStringAttributeFromObjectList(lloAttrs, lLocal, (long)EnumAssetAttr.ProfileAssocPhone1);
                        upaLocal.Phone2     = GetStringAttributeFromObjectList(lloAttrs, lLocal, (long)EnumAssetAttr.ProfileAssocPhone2);
                        upaLocal.State      = GetStringAttributeFromObjectList(lloAttrs, lLocal, (long)EnumAssetAttr.ProfileAssocState);
                        upaLocal.Title      = GetStringAttributeFromObjectList(lloAttrs, lLocal, (long)EnumAssetAttr.ProfileAssocTitle);
                        upaLocal.Website    = GetStringAttributeFromObjectList(lloAttrs, lLocal, (long)EnumAssetAttr.ProfileAssocUrl);
                        upaLocal.Zip        = GetStringAttributeFromObjectList(lloAttrs, lLocal, (long)EnumAssetAttr.ProfileAssocZip);

                        // The Image guids
                        string sGuid = GetStringAttributeFromObjectList(lloAttrs, lLocal, (long)EnumAssetAttr.ProfileImageCollectionAssetGuid);
                        // Both image references are stored as text and turned into Guids by
                        // DataModelSupport.GuidFromString.
                        upaLocal.CollectionAssetId = DataModelSupport.GuidFromString(sGuid);

                        sGuid = GetStringAttributeFromObjectList(lloAttrs, lLocal, (long)EnumAssetAttr.ProfileImageImageAssetGuid);
                        upaLocal.ImageAssetId = DataModelSupport.GuidFromString(sGuid);

                        upaLocal.ImgFriendlyName    = GetStringAttributeFromObjectList(lloAttrs, lLocal, (long)EnumAssetAttr.ProfileImageFriendlyName);

                        // The image asset type comes from a separate AssetIntegerAttrs query for
                        // each profile, with the row id narrowed to int for that query.
                        upaLocal.ImageAssetType = (EnumAssetType) getAssetIntAttribute(db, (int)lLocal, EnumAssetAttr.UserProfileAssetType);

                        // GetImageAttributes takes its asset by ref, so the profile is passed
                        // through an Asset-typed local; it does work only if the profile
                        // implements IAssetImage.
                        Asset aGetImgAttrs = upaLocal;
                        GetImageAttributes(db, ref aGetImgAttrs);

                        lstRet.Add(upaLocal);
                    }

                    return lstRet;
                }
            }

            return null;
        }

        /// <summary>
        /// Linear scan of the batched rows, each shaped [asset, key, value], for the first row
        /// whose asset id and key both match; with no match the empty string is returned. Both ids
        /// must be boxed longs or the casts throw.
        /// </summary>
        private static string GetStringAttributeFromObjectList(List<List<object>> lloAttrs, long id, long key)
        {
            string ret = "";

            foreach (List<object> row in lloAttrs)
            {
                if (id == (long)row[0] && key == (long)row[1])
                {
                    ret = (string)row[2];
                    break;
                }
            }

            return ret;
        }
        #endregion Profiles

        #region Shapes
        // Legacy file with EnumAssetType.ShapeCollection (aka, 13, 0x0000000D)
        internal static List<Asset> GetShapes(Database db)
        {
            // Check if the database exists
            if (null != db)
            {
                getSingleAssetIdByType(db, EnumAssetType.ShapeCollection, String.Empty);

                List<List<object>> lloBase;
                // Loads every shape-collection asset together with its blob through an inner join;
                // the row order of lloBase sets the order of the returned list.
                db.FetchList(
                    String.Concat("SELECT aId, bBlob, aAsset, aFriendly FROM Assets, Blobs WHERE aType = ",
                    (long)EnumAssetType.ShapeCollection, " AND aBlobs = bId;"),
                    out lloBase);

                //.. Empty
                if ((null != lloBase) && (0 < lloBase.Count))
                {
                    // Builds the id list from column 0, with the flag suppressing the separator
                    // before the first id: ids 4, 9 and 12 give "4, 9, 12".
                    StringBuilder sb = new StringBuilder();
                    bool bNotFirst = true;

                    foreach (List<object> llo in lloBase)
                    {
                        if (bNotFirst)
                        {
                            bNotFirst = false;
                        }
                        else
                        {
                            sb.Append(", ");
                        }

                        long l = (long)llo[0];
                        sb.Append(l);
                    }

                    string sIdList = sb.ToString();
                    List<List<object>> lloAR;

                    // The aspect-ratio rows are joined back to Assets so each carries the Guid
                    // aAsset, which is what the matching loop below compares against the shape's
                    // Id.
                    db.FetchList(String.Concat("SELECT aAsset, afaValue FROM Assets, AssetFloatAttrs ",
                        "WHERE aId = afaAsset AND afaKey = ", (long)EnumAssetAttr.ShapeAspectRatio, " AND afaAsset IN ( ", sIdList, " );"), out lloAR);

                    List<List<object>> lloEditable;

                    db.FetchList(String.Concat("SELECT aAsset, abaValue FROM Assets, AssetBooleanAttrs ",
                        "WHERE aId = abaAsset AND abaKey = ", (long)EnumAssetAttr.ShapeEditable, " AND abaAsset IN ( ", sIdList, " );"), out lloEditable);

                    // Shapes are built only when the editable query returns exactly as many rows
                    // as there are shape rows; otherwise the method ends by returning null.
                    if (lloBase.Count == lloEditable.Count)
                    {
                        List<Asset> lstRet;

                        lstRet = new List<Asset>();

                        // So we fill out the shapes, so we can pull out the "Envelope" shapes
                        System.Text.UnicodeEncoding uni = new UnicodeEncoding();

                        // Column 1 holds the shape data as UTF-16 bytes (UnicodeEncoding defaults
                        // to little-endian), which are decoded into the Data string.
                        for (int index = 0; index < lloBase.Count; ++index)
                        {
                            ShapeAsset shpLocal = new ShapeAsset((Guid)lloBase[index][2]);
                            shpLocal.Data = uni.GetString((byte[])lloBase[index][1]);
                            shpLocal.FriendlyName = (string)lloBase[index][3];

                            // Fill in the shape
                            bool isFound = false;

                            int iter2 = 0;

                            // Linear search of the aspect-ratio rows by Guid; a shape with no
                            // matching row gets an aspect ratio of 1.0.
                            while (iter2 < lloAR.Count)
                            {
                                Guid shapeId = (Guid)lloAR[iter2][0];

                                if (shapeId == shpLocal.Id)
                                {
                                    shpLocal.AspectRatio = (double)lloAR[iter2][1];
                                    isFound = true;
                                    break;
                                }
                                ++iter2;
                            }

                            if (!isFound)
                            {
                                shpLocal.AspectRatio = 1.0;
                            }

                            // Fill in the editable
                            int scan = 0;
                            // Editable is set only when a matching row exists; otherwise the
                            // ShapeAsset keeps its own default value.
                            while (scan < lloEditable.Count)
                            {
                                Guid guScan = (Guid)lloEditable[scan][0];

                                if (guScan == shpLocal.Id)
                                {
                                    shpLocal.Editable = (bool)lloEditable[scan][1];
                                    break;
                                }
                                ++scan;
                            }

                            // Cool
                            lstRet.Add(shpLocal);
                        }

                        return lstRet;
                    }
                }
            }

            return null;
        }

        #endregion

        #region ProjectReference / ProjectClassification / ProjectSuperCollection / Generic Named Asset

        internal static bool ItemExists(Database db, Guid x)
        {
            // Starting at -1 makes a null database report false; with a database, the item exists
            // when the aType lookup returns anything other than -1, the value this code treats as
            // no row.
            long value = -1;

            if (db != null)
            {
                value = db.getIntValue("SELECT aType FROM Assets WHERE aAsset = " + db.sqlGuid(x) + ";");
            }

            return (-1 != value);
        }

        // Deals with EnumAssetType.PaperstockList or EnumAssetType.Layout or
        // EnumAssetType.FacetLayout or EnumAssetType.FacetHole or EnumAssetType.GuideList or
        // EnumAssetType.Shape EnumAssetType.ProjectCollection || EnumAssetType.ShapeCollection ||
        // EnumAssetType.LayoutStyle || EnumAssetType.PrintAlignment || EnumAssetType.ProjectClassification ||
        // EnumAssetType.ProjectSuperCollection
        internal static List<Asset> GetGenericNamedAssets(Database db, EnumAssetType eat)
        {
            // The inner SELECT lists the Guids of every asset of type eat; the private overload
            // wraps it in an outer query that reloads aId, aAsset and aFriendly for those Guids.
            return GetGenericNamedAssets(db, eat,
                String.Concat("SELECT aAsset FROM Assets WHERE aType IN ( ", (long)eat, " ) "));
        }

        //.. ProjectClassification directly children
        internal static List<Asset> GetGenericChildAssets(Database db, Guid Id, EnumAssetType eat)
        {
            // The raw rows returned through the out parameter are dropped; callers of this
            // overload only get the built assets.
            List<List<object>> llogaSeq;
            return GetGenericChildAssets(db, Id, eat, out llogaSeq);
        }

        //.. ProjectClassification directly children
        internal static List<Asset> GetGenericChildAssets(Database db, Guid Id, EnumAssetType eat, out List<List<object>> llo)
        {
            // Children are assets of type eat reached by a GraphArc edge from the parent whose
            // Guid is Id; ORDER BY gaFrom, gaSeq keeps siblings in stored sequence, and the
            // columns aId, aAsset, aFriendly match what the four-argument overload reads.
            string sClause = String.Concat("SELECT aId, aAsset, aFriendly FROM Assets, GraphArc WHERE aType = ",
                (int)eat, " AND aId = gaTo AND gaFrom IN (SELECT aId FROM Assets WHERE aAsset = ",
                db.sqlGuid(Id), " ) ORDER BY gaFrom, gaSeq;");

            return GetGenericNamedAssets(db, eat, sClause, out llo);
        }

        private static List<Asset> GetGenericNamedAssets(Database db, EnumAssetType eat, string clause)
        {
            List<List<object>> llogaSeq;
            // The clause is spliced verbatim into an IN ( ) list, so it may be a subquery or a
            // single SQL Guid literal; GetProjectReference and the template loaders pass
            // db.sqlGuid(Id) to select exactly one asset.
            string sIDs = "SELECT aId, aAsset, aFriendly FROM Assets WHERE aAsset IN ( " + clause + " );";
            return GetGenericNamedAssets(db, eat, sIDs, out llogaSeq);
        }

        /// <summary>
        /// Core loader: runs sql, whose rows must be [numeric id, Guid, friendly name], and turns
        /// each row into an asset through createAsset; llo returns the raw rows so callers can map
        /// Guids back to numeric ids.
        /// </summary>
        internal static List<Asset> GetGenericNamedAssets(Database db, EnumAssetType eat, string sql, out List<List<object>> llo)
        {
            // llo is cleared first so callers see null rather than an unassigned value when the
            // database is null.
            llo = null;

            if (db != null)
            {
                db.FetchList(sql, out llo);

                //.. Empty list... OK!
                if ((null != llo) && (0 < llo.Count))
                {
                    // An empty or failed fetch ends in null rather than an empty list, so callers
                    // must test for null before iterating.
                    List<Asset> lstRet = new List<Asset>();

                    foreach (List<object> row in llo)
                    {
                        Guid GUID = (Guid)row[1];
                        string sName = row[2] as string;

                        // Rows whose type createAsset does not handle are dropped, so the result
                        // can hold fewer assets than llo has rows and positions in the two lists
                        // need not line up; callers match them by Guid.
                        Asset ret = createAsset(eat, GUID, sName);

                        if (null != ret)
                        {
                            // Each kept asset costs further queries: one for the editable flag on
                            // collection and category types, and one for the associated project
                            // type when the asset supports it.
                            long aId = DataModelSupport.GetLongVal(row[0]);

                            AddEditableAttributes(db, aId, ref ret);
                            AddAssociatedProjectTypeAttributes(db, aId, ref ret);

                            lstRet.Add(ret);
                        }
                    }

                    return lstRet;
                }
            }

            return null;
        }

        private static void AddEditableAttributes(Database db, long x, ref Asset a)
        {
            // Only art and project collection, category and subcategory types read the
            // UserEditable flag; every other type leaves the asset untouched.
            switch (a.AssetType)
            {
                case EnumAssetType.ArtCollection:
                case EnumAssetType.ArtCategory:
                case EnumAssetType.ArtSubCategory:

                case EnumAssetType.ProjectCollection:
                case EnumAssetType.ProjectCategory:
                case EnumAssetType.ProjectSubCategory:
                    {
                        // Add the Editable attribute
                        IAssetEditable iae = a as IAssetEditable;

                        if (null != iae)
                        {
                            // The numeric row id is narrowed to int because the attribute getters
                            // take an int asset id.
                            bool bEditable = getAssetBoolAttribute(db, (int)x, EnumAssetAttr.UserEditable);
                            iae.Editable = bEditable;
                        }
                    }
                    break;

                default:
                    break;
            }
        }

        private static void AddAssociatedProjectTypeAttributes(Database db, long x, ref Asset a)
        {
            // Assets that implement IAssociatedProjectType get the Guid stored as text under
            // PaperStockAssocProjectTypeGuid, converted by GuidFromString.
            IAssociatedProjectType iaip = a as IAssociatedProjectType;

            if (null != iaip)
            {
                string sAssociatedProjectTypeGuid = GetAssetStringAttribute(db, (int)x, EnumAssetAttr.PaperStockAssocProjectTypeGuid);
                iaip.AssociatedProjectType = DataModelSupport.GuidFromString(sAssociatedProjectTypeGuid);
            }
        }

        internal static Asset createAsset(EnumAssetType eat, Guid g, string name)
        {
            // Maps an asset type to a new instance of the matching class; the types grouped at the
            // bottom and any value not listed produce null, which GetGenericNamedAssets treats as
            // a row to skip.
            Asset ret = null;

            switch (eat)
            {
                case EnumAssetType.RasterImage:
                    ret = new RasterImageAsset(g);
                    break;
                case EnumAssetType.VectorImage:
                    ret = new VectorImageAsset(g);
                    break;
                case EnumAssetType.ProjectReference:
                    ret = new ProjectReferenceAsset(g);
                    break;
                case EnumAssetType.Project:
                    ret = new ProjectAsset(g);
                    break;
                case EnumAssetType.ColorPalette:
                    ret = new SolidColorPaletteAsset(g);
                    break;
                case EnumAssetType.TextHeadline:
                    ret = new TextHeadlineAsset(g);
                    break;
                case EnumAssetType.Guide:
                    ret = new GuideAsset(g);
                    break;
                case EnumAssetType.GuideLine:
                    ret = new GuideLineAsset(g);
                    break;
                case EnumAssetType.ArtCollection:
                    ret = new ArtCollectionAsset(g);
                    break;
                case EnumAssetType.ArtCategory:
                    ret = new ArtCategoryAsset(g);
                    break;
                case EnumAssetType.ArtSubCategory:
                    ret = new ArtSubcategoryAsset(g);
                    break;
                case EnumAssetType.ProjectCollection:
                    ret = new ProjectCollectionAsset(g);
                    break;
                case EnumAssetType.ProjectCategory:
                    ret = new ProjectCategoryAsset(g);
                    break;
                case EnumAssetType.ProjectSubCategory:
                    ret = new ProjectSubcategoryAsset(g);
                    break;
                case EnumAssetType.ProjectSetCollection:
                    ret = new ProjectSetCollectionAsset(g);
                    break;
                case EnumAssetType.ProjectSet:
                    ret = new ProjectSetAsset(g);
                    break;
                case EnumAssetType.ProjectSetItem:
                    ret = new ProjectSetItemAsset(g);
                    break;
                case EnumAssetType.TemplateGroupCollection:
                    ret = new TemplateGroupCollectionAsset(g);
                    break;
                case EnumAssetType.TemplateGroup:
                    ret = new TemplateGroupAsset(g);
                    break;
                case EnumAssetType.TemplateGroupItem:
                    ret = new TemplateGroupItemAsset(g);
                    break;
                case EnumAssetType.UserTray:
                    ret = new UserTrayAsset(g);
                    break;
                case EnumAssetType.UserTrayItem:
                    ret = new UserTrayItemAsset(g);
                    break;
                case EnumAssetType.Paperstock:
                    ret = new PaperstockAsset(g);
                    break;
                case EnumAssetType.ProjectClassification:
                    ret = new ProjectClassificationAsset(g);
                    break;
                case EnumAssetType.ProjectType:
                    ret = new ProjectTypeAsset(g);
                    break;
                case EnumAssetType.PaperstockList:
                    ret = new PaperstockListAsset(g);
                    break;
                case EnumAssetType.LayoutList:
                    ret = new LayoutListAsset(g);
                    break;
                case EnumAssetType.GuideList:
                    ret = new GuideListAsset(g);
                    break;
                case EnumAssetType.LayoutStyle:
                    ret = new LayoutStyleAsset(g);
                    break;
                case EnumAssetType.FacetLayout:
                    ret = new FacetLayoutAsset(g);
                    break;
                case EnumAssetType.ShapeCollection:
                    ret = new ShapeCollectionAsset(g);
                    break;
                case EnumAssetType.PrintAlignment:
                    ret = new PrintAlignmentAsset(g);
                    break;
                case EnumAssetType.HeadlinesCollection:
                    ret = new TextHeadlineCollectionAsset(g);
                    break;
                case EnumAssetType.ImageSku:
                    ret = new ImageSkuAsset(g);
                    break;
                case EnumAssetType.ProjectSku:
                    ret = new ProjectSkuAsset(g);
                    break;

                case EnumAssetType.StockSheet:
                case EnumAssetType.StockSide:
                case EnumAssetType.FacetHole:
                case EnumAssetType.NewSheetLogic:
                case EnumAssetType.ProjectDescription:
                case EnumAssetType.ProjectCreation:
                case EnumAssetType.ShapeCategory:
                case EnumAssetType.ShapeSubCategory:
                case EnumAssetType.HeadlinesCategory:
                case EnumAssetType.HeadlinesSubCategory:
                case EnumAssetType.SolidColorPalette:
                case EnumAssetType.ArtSuperCollection:
                case EnumAssetType.ProjectSuperCollection:
                case EnumAssetType.UserProfile:
                case EnumAssetType.TemplatePack:
                case EnumAssetType.ProjectClassificationCollection:
                case EnumAssetType.SolidColorPaletteCollection:
                default:
                    break;
            }

            // The name is assigned through IAssetFriendlyName, so an instance that does not
            // implement it gets no friendly name even though one was read.
            if (null != ret)
            {
                IAssetFriendlyName iafn = ret as IAssetFriendlyName;
                if (null != iafn)
                {
                    iafn.FriendlyName = name;
                }
            }
            else
            {
                return null;
            }

            return ret;
        }

        internal static List<Asset> GetProjectReference(Database db, Guid Id)
        {
            // Passing db.sqlGuid(Id) as the clause turns the generic query into a lookup of that
            // one asset; the project-specific fields are filled only when exactly one asset comes
            // back.
            List<Asset> lstRet = GetGenericNamedAssets(db, EnumAssetType.ProjectReference, db.sqlGuid(Id));
            if ((null != lstRet) && (1 == lstRet.Count))
            {
                Asset ret = lstRet[0];
                // GetProjectReferences changes the same object that lstRet holds, so the returned
                // list sees the filled-in fields.
                GetProjectReferences(db, ref ret);
            }

            return lstRet;
        }

        internal static List<Asset> GetProjectReferenceAssets(Database db)
        {
            // Check if the database exists
            if (null != db)
            {
                // Joins Assets to ProjectAttributes so each row carries both the naming and the
                // project columns, with the newest paLastUsed first; indices read below: 0 aId, 1
                // aAsset, 3 aFriendly, 4 version, 5 location, 6 class, 8 paperstock, 10 last used.
                string sClause = String.Concat("SELECT aId, aAsset, aType, aFriendly, paVersion, paLocation, paClass, paLayout, paPaperstock, paDescription, paLastUsed",
                    " FROM Assets, ProjectAttributes WHERE aId = paAsset",
                    " AND aType IN ( ", (int)EnumAssetType.ProjectReference,
                    " )", " ORDER BY paLastUsed DESC;");

                List<List<object>> lloProject;
                // This loader relies on the boolean result of FetchList: on success the rows are
                // iterated, and on failure a DbAccess error is logged and null returned.
                bool b = db.FetchList(sClause, out lloProject);

                if (b)
                {
                    List<Asset> lstRet = new List<Asset>();

                    foreach (List<object> row in lloProject)
                    {
                        long lRowId = (long)row[0];
                        Guid GUID = (Guid)row[1];
                        ProjectReferenceAsset ret = new ProjectReferenceAsset(GUID);
                        ret.FriendlyName = (string)row[3];
                        ret.ProjectVersion = (long)row[4];
                        ret.LastUsed = (long)row[10];

                        // The reference Guid is read from AssetTextAttrs under
                        // ReferenceProjectGuid, with one query per row keyed by the numeric aId
                        // from column 0.
                        if (EnumAssetType.ProjectReference == ret.AssetType)
                        {
                            string sIdGuid = db.getStringValue(
                                String.Concat("SELECT ataValue FROM AssetTextAttrs WHERE ataAsset = ",
                                (long)row[0], " AND ataKey = ", (long)EnumAssetAttr.ReferenceProjectGuid, ";"));

                            ret.ReferenceProjectGuid = DataModelSupport.GuidFromString(sIdGuid);
                        }

                        ret.ProjectClassification = (Guid)row[6];
                        ret.Paperstock = (Guid)row[8];
                        ret.ProjectLocation = (string)row[5];

                        // Get the thumnail
                        ret.RenderBlob = GetBytes(db, ret.Id, true);

                        lstRet.Add(ret);
                    }

                    return lstRet;
                }

                DataModelSupport.SLogErrorLine(ErrorCode.DbAccess, "Error accessing database");
            }
            else
            {
                DataModelSupport.SLogErrorLine(ErrorCode.DbNotFound, "Error accessing database");
            }

            return null;
        }

        private static void GetProjectReferences(Database db, ref Asset ret)
        {
            // Assets that are null or not project references are ignored; the Guid is mapped to
            // aId because ProjectAttributes and AssetTextAttrs are keyed by the numeric id.
            if ((null != ret) && (EnumAssetType.ProjectReference == ret.AssetType))
            {
                ProjectReferenceAsset pra = ret as ProjectReferenceAsset;

                long value = db.getIntValue("SELECT aId FROM Assets WHERE aAsset = " + db.sqlGuid(pra.Id) + ";");
                List<List<object>> list;

                db.FetchList(string.Concat("SELECT paVersion, paLocation, paClass, paLayout, paPaperstock, ",
                    "paDescription, paLastUsed FROM ProjectAttributes WHERE paAsset = ", value, ";"), out list);

                if ((null != list) && (0 < list.Count))
                {
                    // Only the first ProjectAttributes row is used, and its indices follow the
                    // SELECT above: 0 version, 1 location, 2 class, 4 paperstock, 6 last used.
                    pra.ProjectVersion = (long)list[0][0];
                    pra.ProjectLocation = (string)list[0][1];
                    pra.ProjectClassification = (Guid)list[0][2];
                    pra.Paperstock = (Guid)list[0][4];
                    pra.LastUsed = (long)list[0][6];

                    // This path reads the reference Guid from the ReferenceProjectGuid key, as
                    // GetProjectReferenceAssets does.
                    string sIdGuid = GetAssetStringAttribute(db, (int)value, EnumAssetAttr.ReferenceProjectGuid);
                    pra.ReferenceProjectGuid = DataModelSupport.GuidFromString(sIdGuid);

                    // Get the thumnail
                    pra.RenderBlob = GetBytes(db, pra.Id, true);
                }
            }
        }

        internal static Guid GetProjectReference(string sFilename)
        {
            Database db = DbFactory.UserData;

            Guid ret = Guid.Empty;

            if ((null != db) && (null != sFilename))
            {
                // Always searches the user database. The filename is upper-cased and embedded
                // double quotes are doubled, so a"b becomes the SQL literal "A""B"; a match needs
                // the stored value to equal that form under the database's comparison. A null
                // database or filename leaves Guid.Empty.
                ret = db.getGuidValue(String.Concat("SELECT eaAsset FROM ExtendedAttrs WHERE eaKey = ",
                    (long)EnumExtendedAttributes.FileName,
                    " AND eaValue = \"", sFilename.ToUpper().Replace("\"", "\"\""), "\";"));
            }

            return ret;
        }

        #endregion

        #region Renders / Project Thumbnails

        // Deals with EnumAssetType.RasterImage, EnumAssetType.VectorImage, and EnumAssetType.Project and needs a list of SearchResponseItems
        internal static byte[] GetPayload(SearchRequest.EnumTargetRepository Location, Guid collectionId, Guid assetId, EnumAssetType eat)
        {
            // Returns the main payload, not the thumbnail, of an asset, choosing the database from
            // the repository and the asset type.
            byte[] ret = null;

            // The case of Projects is tricky in that we have two operations, a normal project operation and a tutorial operation.  It is VERY TROUBLEAOME
            // to allow PDF development to continue while we make a chance in how tutorials work.  From a development standpoint, it was easier to map the
            // tutorials GUIDs to the Art Collections GUIDs.  So, we will look either in the "User" database or in the "Art Collections".
            Database db = null;

            // The user repository always uses the user database whatever the type or collection;
            // the other handled repository picks a database by asset type, and any other
            // repository value leaves db null so null is returned.
            if (SearchRequest.EnumTargetRepository.User == Location)
            {
                db = DbFactory.UserData;
            }
            else if (SearchRequest.EnumTargetRepository.PrintShop == Location)
            {
                if (EnumAssetType.Project == eat)
                {
                    // Projects are looked up by collection and asset id, while set and template
                    // items come from the shipped database matching their type and collection.
                    db = DbFactory.GetProjectCollection(collectionId, assetId);
                }
                else if ((EnumAssetType.ProjectSetItem == eat) ||
                    (EnumAssetType.TemplateGroupItem == eat))
                {
                    db = DbFactory.GetShippedDatabaseFromAssetTypeAndCollectionId(eat, collectionId);
                }
                else if ((EnumAssetType.RasterImage == eat) || (EnumAssetType.VectorImage == eat))
                {
                    db = DbFactory.GetArtCollection(collectionId, assetId);
                }
                else
                {
                    // Asset types outside the handled set are logged and give a null payload.
                    DataModelSupport.SLogErrorLine(null, "Invalid asset type " + eat + " passed into GetPayload function");
                    db = null;
                }
            }

            if (null != db)
            {
                ItemExists(db, assetId);
                // thumb is false here, so the bytes come from Blobs through Assets.aBlobs.
                ret = GetBytes(db, assetId, false);
            }

            return ret;
        }

        // Deals with EnumAssetType.RasterImage, EnumAssetType.VectorImage, EnumAssetType.ColorPalette, EnumAssetType.TextHeadline,
        //.. EnumAssetType.Guide, EnumAssetType.GuideLine, EnumAssetType.Project, EnumAssetType.ProjectReference
        internal static byte[] GetBytes(Database dbLocal, Guid assetId, bool thumb)
        {
            // Picks either the thumbnail path (Assets.aRenders to RenderedBlobs.rbId and rbBlob)
            // or the payload path (Assets.aBlobs to Blobs.bId and bBlob) by swapping table and
            // column names into one query template.
            byte[] ret = null;

            if (null != dbLocal)
            {
                string aOperator;
                string rbId;
                string blob;
                string table;

                if (thumb)
                {
                    aOperator = "aRenders";
                    rbId = "rbId";
                    blob = "rbBlob";
                    table = "RenderedBlobs";
                }
                else
                {
                    aOperator = "aBlobs";
                    rbId = "bId";
                    blob = "bBlob";
                    table = "Blobs";
                }

                // The length column comes before the blob, the shape every getBlobValue query in
                // this file uses. With thumb true the text reads: SELECT <length of rbBlob>,
                // rbBlob FROM RenderedBlobs WHERE rbId IN (SELECT aRenders FROM Assets WHERE
                // aAsset = <guid> ).
                ret = dbLocal.getBlobValue("SELECT " + dbLocal.sqlBlobLength(blob) + ", " +
                    blob + " FROM " + table + " WHERE " + rbId + " IN (SELECT " + aOperator +
                    " FROM Assets WHERE aAsset = " + dbLocal.sqlGuid(assetId) + " );");
            }

            return ret;
        }
        #endregion

        #region Templates / Projects

        // Deals with EnumAssetType.ProjectSetCollection, EnumAssetType.ProjectSet, EnumAssetType.TemplateGroupCollection,
        // EnumAssetType.TemplateGroup, EnumAssetType.ProjectClassification, EnumAssetType.ProjectSuperCollection
        internal static List<Asset> GetAsset(Database database, Guid AssetId, List<EnumAssetType> AssetTypes)
        {
            // Only the first entry of AssetTypes selects the branch, so the list must hold at
            // least one entry and any further types are ignored.
            EnumAssetType eat = AssetTypes[0];

            // Documentation TemplatePack is deprecated!
            if (
                (EnumAssetType.ProjectSetCollection == eat)
                || (EnumAssetType.TemplateGroupCollection == eat)
                || (EnumAssetType.ProjectSet == eat)
                || (EnumAssetType.TemplateGroup == eat)
                )
            {
                // Each helper assigns ret through its ref parameter, so ret stays null when the
                // asset is not found.
                List<Asset> ret = null;

                if (EnumAssetType.ProjectSetCollection == eat)
                {
                    GetProjectSetCollection(database, ref AssetId, eat, ref ret);
                }
                else if (EnumAssetType.ProjectSet == eat)
                {
                    GetProjectSet(database, ref AssetId, eat, ref ret);
                }
                else if (EnumAssetType.TemplateGroup == eat)
                {
                    GetTemplateGroup(database, ref AssetId, eat, ref ret);
                }
                else if (EnumAssetType.TemplateGroupCollection == eat)
                {
                    GetTemplateGroupCollection(database, ref AssetId, eat, ref ret);
                }

                return ret;
            }
            else if ((EnumAssetType.ProjectClassification == eat) || (EnumAssetType.ProjectSuperCollection == eat))
            {
                if (EnumAssetType.ProjectClassification == eat)
                {
                    // Classification and super-collection requests are delegated to
                    // DataProvider._cs methods, and the database argument is not used on this
                    // branch.
                    Asset retTemp = DataProvider._cs.GetProjectClassificationHierarchy(AssetId);

                    if (null != retTemp)
                    {
                        // A null hierarchy falls through to the final null return.
                        return new List<Asset> (new Asset[] { retTemp } );
                    }
                }
                else if (EnumAssetType.ProjectSuperCollection == eat)
                {
                    List<Asset> lst = DataProvider._cs.GetProjectCategoryTree();
                    return lst;
                }
            }

            return null;
        }

        private static void GetTemplateGroup(Database database, ref Guid AssetId, EnumAssetType eat, ref List<Asset> ret)
        {
            // Loads the group itself by passing its SQL Guid as the IN clause, then fills its
            // classification, thumbnail and ordered child items.
            string sGuid = database.sqlGuid(AssetId);
            ret = GetGenericNamedAssets(database, eat, sGuid);

            if ((null != ret) && (1 <= ret.Count))
            {
                TemplateGroupAsset tga = ret[0] as TemplateGroupAsset;

                // The numeric aId is needed because AssetTextAttrs is keyed by it, not by the
                // Guid.
                long value = getAssetId(database, AssetId);

                string sNum = GetAssetStringAttribute(database, (int)value, EnumAssetAttr.ProjectClassificationGuid);

                tga.Classification = DataModelSupport.GuidFromString(sNum);
                tga.Children = new List<Asset>();
                tga.RenderBlob = GetBytes(database, tga.Id, true);

                // Items come back in gaSeq order under this group through GraphArc.
                List<Asset> children = GetGenericChildAssets(database, AssetId, EnumAssetType.TemplateGroupItem);

                foreach (Asset child in children)
                {
                    TemplateGroupItemAsset psia = child as TemplateGroupItemAsset;

                    // Get the Attributes associated with the project
                    ProjectAsset pa = psia;
                    // After GetProjectAttributes succeeds, pa refers to a new asset that the
                    // method built from the database rather than to psia; after a failure pa is
                    // still psia. Whichever pa holds is added.
                    GetProjectAttributes(database, ref pa);

                    // Add the project to the collection of the generic
                    tga.Children.Add(pa);
                }
            }
        }


        private static void GetProjectSet(Database database, ref Guid AssetId, EnumAssetType eat, ref List<Asset> ret)
        {
            string sGuid = database.sqlGuid(AssetId);
            ret = GetGenericNamedAssets(database, eat, sGuid);

            if ((null != ret) && (1 <= ret.Count))
            {
                ProjectSetAsset psa = ret[0] as ProjectSetAsset;

                // The row id is taken from psa.Id, which equals AssetId because the set was loaded
                // by that Guid.
                long value = getAssetId(database, psa.Id);

                string sNum = GetAssetStringAttribute(database, (int)value, EnumAssetAttr.ProjectClassificationGuid);

                psa.Classification = DataModelSupport.GuidFromString(sNum);
                // Unlike the group loaders, sets also read a Description text attribute.
                psa.Description = GetAssetStringAttribute(database, (int)value, EnumAssetAttr.Description);
                psa.Children = new List<Asset>();
                psa.RenderBlob = GetBytes(database, psa.Id, true);

                List<Asset> children = GetGenericChildAssets(database, AssetId, EnumAssetType.ProjectSetItem);

                foreach (Asset child in children)
                {
                    ProjectSetItemAsset psia = child as ProjectSetItemAsset;

                    // Get the Attributes associated with the project
                    ProjectAsset pa = psia;
                    // As in GetTemplateGroup, pa may now refer to a freshly built asset, and that
                    // is the object added to the set.
                    GetProjectAttributes(database, ref pa);

                    // Add the project to the collection of the PSA
                    psa.Children.Add(pa);
                }
            }
        }

        private static void GetProjectSetCollection(Database database, ref Guid AssetId, EnumAssetType eat, ref List<Asset> ret)
        {
            string sGuid = database.sqlGuid(AssetId);
            // Builds a two-level tree of collection, sets and items, with each level loaded in
            // gaSeq order through GraphArc.
            ret = GetGenericNamedAssets(database, eat, sGuid);

            if ((null != ret) && (1 <= ret.Count))
            {
                ProjectSetCollectionAsset psca = ret[0] as ProjectSetCollectionAsset;

                long aId = getAssetId(database, AssetId);

                string sNum = GetAssetStringAttribute(database, (int)aId, EnumAssetAttr.ProjectClassificationGuid);
                psca.Classification = DataModelSupport.GuidFromString(sNum);
                psca.Children = new List<Asset>();

                List<Asset> psaList = GetGenericChildAssets(database, AssetId, EnumAssetType.ProjectSet);

                foreach (Asset psaChild in psaList)
                {
                    ProjectSetAsset psa = psaChild as ProjectSetAsset;

                    // Each set's children are reset before filling, so every set starts from an
                    // empty list.
                    psa.Children = new List<Asset>();

                    // aId and sNum are reused for each set, so every set reads its own
                    // classification and thumbnail.
                    aId = getAssetId(database, psa.Id);
                    sNum = GetAssetStringAttribute(database, (int)aId, EnumAssetAttr.ProjectClassificationGuid);
                    psa.Classification = DataModelSupport.GuidFromString(sNum);

                    // Get the render blob...
                    psa.RenderBlob = GetBytes(database, psa.Id, true);

                    // Add the PSA to the collection of the PSCA
                    psca.Children.Add(psa);

                    List<Asset> psiaList = GetGenericChildAssets(database, psa.Id, EnumAssetType.ProjectSetItem);

                    foreach (Asset psiaAsset in psiaList)
                    {
                        ProjectSetItemAsset psia = psiaAsset as ProjectSetItemAsset;

                        // Get the Attributes associated with the project
                        ProjectAsset pa = psia;
                        // pa may be replaced by a freshly built asset here, just as in
                        // GetTemplateGroup.
                        GetProjectAttributes(database, ref pa);

                        // Get the render blob...
                        psia.RenderBlob = GetBytes(database, psia.Id, true);

                        // Add the item to the collection of the PSA
                        psa.Children.Add(pa);
                    }
                }
            }
        }

        private static void GetTemplateGroupCollection(Database database, ref Guid AssetId, EnumAssetType eat, ref List<Asset> ret)
        {
            string sGuid = database.sqlGuid(AssetId);
            // Mirrors GetProjectSetCollection for template groups: collection, then groups, then
            // items, each level with its classification and thumbnail.
            ret = GetGenericNamedAssets(database, eat, sGuid);

            if ((null != ret) && (1 <= ret.Count))
            {
                TemplateGroupCollectionAsset psca = ret[0] as TemplateGroupCollectionAsset;

                long aId = getAssetId(database, psca.Id);

                string sNum = GetAssetStringAttribute(database, (int)aId, EnumAssetAttr.ProjectClassificationGuid);
                psca.Classification = DataModelSupport.GuidFromString(sNum);
                psca.Children = new List<Asset>();

                List<Asset> tgList = GetGenericChildAssets(database, AssetId, EnumAssetType.TemplateGroup);

                foreach (Asset tgChild in tgList)
                {
                    TemplateGroupAsset tg = tgChild as TemplateGroupAsset;

                    tg.Children = new List<Asset>();

                    // Each group's numeric id is looked up again before its classification is read
                    // from AssetTextAttrs.
                    aId = getAssetId(database, tg.Id);
                    sNum = GetAssetStringAttribute(database, (int)aId, EnumAssetAttr.ProjectClassificationGuid);
                    tg.Classification = DataModelSupport.GuidFromString(sNum);

                    // Get the render blob...
                    tg.RenderBlob = GetBytes(database, tg.Id, true);

                    // Add the group to the collection
                    psca.Children.Add(tg);

                    List<Asset> tgci = GetGenericChildAssets(database, tg.Id, EnumAssetType.TemplateGroupItem);

                    foreach (Asset tgiAsset in tgci)
                    {
                        TemplateGroupItemAsset tgia = tgiAsset as TemplateGroupItemAsset;

                        // Get the Attributes associated with the project
                        ProjectAsset pa = tgia;
                        GetProjectAttributes(database, ref pa);

                        // Get the render blob...
                        tgia.RenderBlob = GetBytes(database, tgia.Id, true);

                        // Add the item to the collection of the group
                        tg.Children.Add(tgia);
                    }
                }
            }
        }

        #endregion

        #region Attribute Getters

        /// <summary>
        /// Object attributes are blobs, read with the length column first as getBlobValue is given
        /// everywhere here; a null database gives null.
        /// </summary>
        internal static byte[] getAssetObjectAttribute(Database db, int asset, EnumAssetAttr eaa)
        {
            if (db != null)
            {
                return db.getBlobValue(String.Concat("SELECT ", db.sqlBlobLength("aoaValue"), ", aoaValue FROM AssetObjectAttrs WHERE aoaAsset = ", asset, " AND aoaKey = ", (int)eaa, ";"));
            }

            return null;
        }

        /// <summary>
        /// Each typed getter selects a single value by numeric asset id and key from its own table;
        /// this one returns an empty string for a null database.
        /// </summary>
        internal static string GetAssetStringAttribute(Database db, int asset, EnumAssetAttr eaa)
        {
            if (db != null)
            {
                return db.getStringValue(String.Concat("SELECT ataValue FROM AssetTextAttrs WHERE ataAsset = ", asset, " AND ataKey = ", (int)eaa, ";"));
            }

            return string.Empty;
        }

        internal static EnumAssetType getAssetType(Database db, Guid asset)
        {
            if (db != null)
            {
                // The stored aType integer is cast through int into EnumAssetType without a range
                // check; a null database gives Invalid.
                long value = db.getIntValue("SELECT aType FROM Assets WHERE aAsset = " + db.sqlGuid(asset) + ";");
                return (EnumAssetType)(int)(value);
            }
            return EnumAssetType.Invalid;
        }

        internal static double getAssetFloatAttribute(Database db, int asset, EnumAssetAttr eaa)
        {
            if (db != null)
            {
                // A null database gives 0.0 here.
                return db.getFloatValue(String.Concat("SELECT afaValue FROM AssetFloatAttrs WHERE afaAsset = ", asset, " AND afaKey = ", (int)eaa, ";"));
            }

            return 0d;
        }

        internal static long getAssetIntAttribute(Database db, int asset, EnumAssetAttr eaa)
        {
            if (db != null)
            {
                // -1 for a null database matches the no-row value that other code here compares
                // getIntValue results against.
                return db.getIntValue(String.Concat("SELECT aiaValue FROM AssetIntegerAttrs WHERE aiaAsset = ", asset, " AND aiaKey = ", (int)eaa, ";"));
            }

            return -1;
        }

        internal static bool getAssetBoolAttribute(Database db, int asset, EnumAssetAttr eaa)
        {
            if (db != null)
            {
                // A null database reads as false, the same as an unset flag.
                return db.getBoolValue(String.Concat("SELECT abaValue FROM AssetBooleanAttrs WHERE abaAsset = ", asset, " AND abaKey = ", (int)eaa, ";"));
            }

            return false;
        }
        #endregion Attribute Getters

        #region Project Handling

        // From Staypuft's perspective
        internal static ErrorCode GetLocalProjectAssetFromFile(string path, out Guid handle, out ProjectAsset asset)
        {
            // Both outputs are set first so that every early return leaves them defined.
            handle = Guid.Empty;
            asset = null;

            //.. Open the project
            Database sourceDb;
            // AddDatabase opens the file and returns a handle; a null database short-circuits to
            // DbNotFound whatever ErrorCode came back.
            ErrorCode ret = DbFactory.AddDatabase(path, false, out sourceDb, out handle);

            if (null == sourceDb)
            {
                return ErrorCode.DbNotFound;
            }

            if (ErrorCode.NoError == ret && null != sourceDb)
            {
                // Takes the first Project asset in the file, limited to one row by
                // getSingleAssetIdByType, and loads it; GetProjectAsset then overwrites handle
                // with DbFactory.GetHandle for the database.
                Guid guid = getSingleAssetIdByType(sourceDb, EnumAssetType.Project, String.Empty);
                ret = GetProjectAsset(ref guid, ref handle, ref asset, sourceDb);
            }

            return ret;
        }

        // From Staypuft's perspective
        internal static Guid GetUserTrayItemAssetIdFromImageReference(Database db, Guid assetId)
        {
            // Finds a UserTrayItem whose UserTrayItemParent text attribute equals
            // assetId.ToString(), the default lowercase hyphenated form, so the stored values must
            // use that same text.
            Guid ret = getSingleAssetIdByType(db, EnumAssetType.UserTrayItem,
                String.Concat(" AND aId IN ( SELECT ataAsset FROM AssetTextAttrs WHERE ataKey = ",
                (long)EnumAssetAttr.UserTrayItemParent,
                " AND ataValue = '", assetId.ToString(), "' )"));
            return ret;
        }


        // From Staypuft's perspective
        internal static Guid getSingleAssetIdByType(Database database, EnumAssetType eat, string sClause)
        {
            // sClause is appended right after the type filter, so it must be empty or start with "
            // AND ..."; sqlAddLimit caps the result at one row, and with no ORDER BY which asset
            // is chosen among several of the same type is not fixed.
            string query = String.Concat("SELECT aAsset FROM Assets WHERE aType = ", (int)eat, sClause, ";");
            query = database.sqlAddLimit(query, 1);
            Guid retAssetId = database.getGuidValue(query);
            return retAssetId;
        }

        // From Staypuft's perspective
        internal static ErrorCode GetLocalProjectAssetFromCollection(Guid CollectionId,
            Guid AssetId, out Guid handle, out ProjectAsset asset)
        {
            handle = Guid.Empty;
            asset = null;

            // First tries the shipped database for the collection and keeps it only if the asset
            // is actually in it; otherwise it falls back to DbFactory.GetProjectCollection.
            Database sourceDb = null;

            // It could also be that we're viewing an ImageSet or TemplateGroup
            sourceDb = DbFactory.GetShippedDatabaseFromCollectionId(CollectionId);

            // Check if the item exists
            if ((null != sourceDb) && (!ItemExists(sourceDb, AssetId)))
            {
                sourceDb = null;
            }

            // If we didn't find stuff in the list of potential databases, then let Database object do the work
            if (null == sourceDb)
            {
                //.. Open the project
                sourceDb = DbFactory.GetProjectCollection(CollectionId, AssetId);

                if (null == sourceDb)
                {
                    return ErrorCode.DbNotFound;
                }
            }

            // On success, handle identifies the chosen database through DbFactory.GetHandle.
            ErrorCode ret = GetProjectAsset(ref AssetId, ref handle, ref asset, sourceDb);
            return ret;
        }

        // From Staypuft's perspective
        internal static ErrorCode GetOnlineProjectAssetFromCollection(Guid CollectionId, Guid AssetId, out string tempFileName)
        {
            // The online project is fetched into a temporary file; a null or empty path is
            // reported as DbSelection.
            tempFileName = OnlineServerSupport.GetProject(CollectionId, AssetId);

            ErrorCode ret;
            if (!string.IsNullOrEmpty(tempFileName))
            {
                ret = ErrorCode.NoError;
            }
            else
            {
                ret = ErrorCode.DbSelection;
            }

            return ret;
        }

        // From SearchServices's perspective
        private static ErrorCode GetProjectAttributes(Database database, ref ProjectAsset asset)
        {
            // Rebuilds the project from the database by its Guid: the type is re-read so
            // createAsset makes the matching subclass, and on success the ref parameter is
            // replaced by that new instance while a DbSelection return leaves the caller's object
            // as it was.
            Guid AssetId = asset.Id;

            EnumAssetType eat = getAssetType(database, AssetId);
            long lKey = database.getIntValue("SELECT aId FROM Assets WHERE aAsset = " + database.sqlGuid(AssetId) + ";");

            // -1 from the aId lookup means the Guid is not in Assets.
            if (-1 == lKey)
            {
                return ErrorCode.DbSelection;
            }

            string sLocalName = database.getStringValue("SELECT aFriendly FROM Assets WHERE aId = " + lKey + ";");

            Asset aAsset = createAsset(eat, AssetId, sLocalName);

            List<List<object>> lloProject;
            // The indices read below follow this SELECT: 0 version, 1 location, 2 class, 3 layout,
            // 4 paperstock, 5 description, 6 last used.
            database.FetchList("SELECT paVersion, paLocation, paClass, paLayout, paPaperstock, " +
                "paDescription, paLastUsed FROM ProjectAttributes WHERE paAsset =  " + lKey + ";", out lloProject);

            if ((null == lloProject) || (1 > lloProject.Count))
            {
                return ErrorCode.DbSelection;
            }

            // A stored type that createAsset does not map to a ProjectAsset class gives null from
            // this cast.
            ProjectAsset pa = aAsset as ProjectAsset;
            pa.ProjectVersion = (long)lloProject[0][0];
            pa.LastUsed = (long)lloProject[0][6];

            // .?. Less important "quicker" attributes
            pa.ProjectClassification = (Guid)lloProject[0][2];
            pa.Paperstock = (Guid)lloProject[0][4];
            pa.ProjectLocation = (string)lloProject[0][1];

            // Image keys are stored as a UTF-16 blob of comma-separated Guid text, e.g. "g1,g2"
            // split on ',' into a two-entry list.
            byte[] imageKeys = getAssetObjectAttribute(database, (int)lKey, EnumAssetAttr.ProjectImageKeys);

            if (null != imageKeys)
            {
                System.Text.UnicodeEncoding uni = new UnicodeEncoding();

                string s = uni.GetString(imageKeys);

                pa.ImageIds = DataModelSupport.ConvertStringToGuidList(s, ',');
            }

            // The thumbnail and the full payload are both read, each through its own GetBytes
            // query.
            pa.RenderBlob = GetBytes(database, AssetId, true);
            pa.Blob = GetBytes(database, AssetId, false);

            // Description is copied for ProjectSetItemAsset and TemplateGroupItemAsset, and only
            // template group items also get LayoutStyle from paLayout.
            if (pa is ProjectSetItemAsset)
            {
                ((ProjectSetItemAsset)pa).Description = (string)lloProject[0][5];
            }
            else if (pa is TemplateGroupItemAsset)
            {
                ((TemplateGroupItemAsset)pa).Description = (string)lloProject[0][5];
                ((TemplateGroupItemAsset)pa).LayoutStyle = (Guid)lloProject[0][3];
            }

            asset = pa;

            return ErrorCode.NoError;
        }

        // From SearchServices's perspective
        private static ErrorCode GetProjectAsset(ref Guid AssetId, ref Guid handle, ref ProjectAsset asset, Database database)
        {
            // Follows the same steps as GetProjectAttributes, but on success it also sets handle
            // from DbFactory.GetHandle(database) so the caller can reach the database again.
            EnumAssetType eat = getAssetType(database, AssetId);

            long lKey = database.getIntValue("SELECT aId FROM Assets WHERE aAsset = " + database.sqlGuid(AssetId) + ";");

            if (-1 == lKey)
            {
                return ErrorCode.DbSelection;
            }

            string sLocalName = database.getStringValue("SELECT aFriendly FROM Assets WHERE aId = " + lKey + ";");

            Asset aAsset = createAsset(eat, AssetId, sLocalName);

            List<List<object>> lloProject;
            database.FetchList("SELECT paVersion, paLocation, paClass, paLayout, paPaperstock, " +
                "paDescription, paLastUsed FROM ProjectAttributes WHERE paAsset =  " + lKey + ";", out lloProject);

            if ((null == lloProject) || (1 > lloProject.Count))
            {
                return ErrorCode.DbSelection;
            }

            ProjectAsset pa = aAsset as ProjectAsset;
            pa.ProjectVersion = (long)lloProject[0][0];
            pa.LastUsed = (long)lloProject[0][6];

            // .?. Less important "quicker" attributes
            pa.ProjectClassification = (Guid)lloProject[0][2];
            pa.Paperstock = (Guid)lloProject[0][4];
            pa.ProjectLocation = (string)lloProject[0][1];

            byte[] imageKeys = getAssetObjectAttribute(database, (int)lKey, EnumAssetAttr.ProjectImageKeys);

            if (null != imageKeys)
            {
                System.Text.UnicodeEncoding uni = new UnicodeEncoding();

                string s = uni.GetString(imageKeys);

                pa.ImageIds = DataModelSupport.ConvertStringToGuidList(s, ',');
            }

            pa.RenderBlob = GetBytes(database, AssetId, true);
            pa.Blob = GetBytes(database, AssetId, false);

            if (pa is ProjectSetItemAsset)
            {
                ((ProjectSetItemAsset)pa).Description = (string)lloProject[0][5];
            }
            else if (pa is TemplateGroupItemAsset)
            {
                ((TemplateGroupItemAsset)pa).Description = (string)lloProject[0][5];
                ((TemplateGroupItemAsset)pa).LayoutStyle = (Guid)lloProject[0][3];
            }

            // handle is assigned only on success; an early return leaves the value the caller
            // passed in.
            asset = pa;

            // Cache the database in the projects cache
            handle = DbFactory.GetHandle(database);

            return ErrorCode.NoError;
        }
        #endregion

        #region Single Image Support
        internal static ErrorCode GetLocalImage(Guid gHandle, Guid assetId, out ImageAsset img)
        {
            img = null;

            // The handle is resolved to a database previously registered with DbFactory; an
            // unknown handle gives DbNotFound.
            Database database = DbFactory.GetDatabaseFromHandle(gHandle);
            if (null == database)
            {
                return ErrorCode.DbNotFound;
            }

            // A missing asset gives DbSelection, and an existing asset that is neither raster nor
            // vector gives Param.
            if ((null != database) && (ItemExists(database, assetId)))
            {
                EnumAssetType eat = getAssetType(database, assetId);

                if (EnumAssetType.RasterImage == eat)
                {
                    img = new RasterImageAsset(assetId);
                }
                else if (EnumAssetType.VectorImage == eat)
                {
                    img = new VectorImageAsset(assetId);
                }
                else
                {
                    return ErrorCode.Param;
                }

                // Attributes, thumbnail and payload are loaded in that order; GetImageAttributes
                // also re-reads the friendly name when attribute rows exist.
                Asset aAsset = img;
                GetImageAttributes(database, ref aAsset);
                img.RenderBlob = GetBytes(database, assetId, true);
                img.Blob = GetBytes(database, assetId, false);

                return ErrorCode.NoError;
            }

            return ErrorCode.DbSelection;
        }
        #endregion

        #region Text Headlines
        // Legacy file EnumAssetType.TextHeadline
        internal static List<Asset> GetHeadlines(Database sourceDb, EnumAssetType enumAssetType)
        {
            // Selects headlines of the given type that sit under a GraphRoot of type
            // HeadlineInHeadlineContainer; column 0 is gaTo, equal to aId through the join, so
            // GetGenericNamedAssets can use it as the row id.
            string sClause = String.Concat("SELECT gaTo, aAsset, aFriendly FROM Assets, GraphArc ",
                " WHERE aId = gaTo AND aType IN ( ", (long)enumAssetType, " ) AND gaGraph IN (SELECT grId FROM GraphRoot WHERE grType = ",
                (long)GraphRootType.HeadlineInHeadlineContainer, " ) ORDER BY gaFrom, gaSeq;");

            List<List<object>> lloLayout;
            List<Asset> lstRet = GetGenericNamedAssets(sourceDb, enumAssetType, sClause, out lloLayout);

            if ((null == lstRet) || (lstRet.Count == 0))
            {
                return null;
            }

            // The finder's Id is set for each row, and its MatchesByAssetId predicate is used with
            // List.Find to locate the asset built from that row.
            AssetFinder assetSearcher = new AssetFinder();

            foreach (List<object> llo in lloLayout)
            {
                Guid g = (Guid)llo[1];
                // Get the headline blob
                byte[] blob = GetBytes(sourceDb, g, false);

                // Easier than version in data gateway
                assetSearcher.Id = g;

                // Find returns the first asset with that Id; if createAsset dropped the row, tha
                // is null and the blob is ignored.
                TextHeadlineAsset tha = lstRet.Find(assetSearcher.MatchesByAssetId) as TextHeadlineAsset;

                if ((null != blob) && (null != tha))
                {
                    // The thumbnail is read only when both the payload and the matching asset
                    // exist.
                    tha.RenderBlob = GetBytes(sourceDb, g, true);
                    {
                        tha.Clip = new RectData();
                        tha.Clip.Point = new PointData();
                    }

                    System.Text.UnicodeEncoding uni = new UnicodeEncoding();
                    // The payload is UTF-16 text of tab-separated fields in a fixed order: 0-3
                    // clip, 4-6 camera position, 7-9 look-at, 10 field of view, up to 35 for bulge
                    // direction, so it must hold at least 36 fields.
                    string text = uni.GetString(blob);

                    string[] arrayParts = text.Split(new char[] { '\t' });

                    tha.Clip = new RectData();
                    tha.Clip.Point = new PointData();

                    // Numbers are parsed through DataModelSupport.DoubleFromString, and colors at
                    // fields 18, 19, 21, 22, 24 and 26 through SolidColorBrushDataFromString.
                    tha.Clip.Point.X = DataModelSupport.DoubleFromString(arrayParts[0]);
                    tha.Clip.Point.Y = DataModelSupport.DoubleFromString(arrayParts[1]);
                    tha.Clip.Width = DataModelSupport.DoubleFromString(arrayParts[2]);
                    tha.Clip.Height = DataModelSupport.DoubleFromString(arrayParts[3]);

                    // Camera P (x, y, z)
                    tha.CameraPosition = new Point3dData();
                    tha.CameraPosition.X = DataModelSupport.DoubleFromString(arrayParts[4]);
                    tha.CameraPosition.Y = DataModelSupport.DoubleFromString(arrayParts[5]);
                    tha.CameraPosition.Z = DataModelSupport.DoubleFromString(arrayParts[6]);

                    // Camera A (x, y, z)
                    tha.CameraLookAt = new Point3dData();
                    tha.CameraLookAt.X = DataModelSupport.DoubleFromString(arrayParts[7]);
                    tha.CameraLookAt.Y = DataModelSupport.DoubleFromString(arrayParts[8]);
                    tha.CameraLookAt.Z = DataModelSupport.DoubleFromString(arrayParts[9]);

                    // Field of View
                    tha.CameraFieldOfView = DataModelSupport.DoubleFromString(arrayParts[10]);

                    // Rotation
                    tha.TextRotation = DataModelSupport.DoubleFromString(arrayParts[11]);

                    // Depth
                    tha.TextDepth = DataModelSupport.DoubleFromString(arrayParts[12]);

                    // Bulge 1
                    tha.Bulge1Multiplier = DataModelSupport.DoubleFromString(arrayParts[13]);
                    tha.Bulge1Center = new PointData();

                    tha.Bulge1Center.X = DataModelSupport.DoubleFromString(arrayParts[14]);
                    tha.Bulge1Center.Y = DataModelSupport.DoubleFromString(arrayParts[15]);

                    tha.Bulge1Width = DataModelSupport.DoubleFromString(arrayParts[16]);

                    // Wrap randomness
                    tha.RandomPerCharDisplacement = DataModelSupport.DoubleFromString(arrayParts[17]);

                    // 1st Depth color
                    tha.DepthMaterialColor1 = DataModelSupport.SolidColorBrushDataFromString(arrayParts[18]);

                    // 2nd Depth color
                    tha.DepthMaterialColor2 = DataModelSupport.SolidColorBrushDataFromString(arrayParts[19]);

                    // Depth color blend
                    tha.DepthMaterialValue = DataModelSupport.DoubleFromString(arrayParts[20]);

                    // 1st Face Color
                    tha.FaceMaterialColor1 = DataModelSupport.SolidColorBrushDataFromString(arrayParts[21]);

                    // 2nd Face Color
                    tha.FaceMaterialColor2 = DataModelSupport.SolidColorBrushDataFromString(arrayParts[22]);

                    // Face/Depth color blend
                    tha.FaceMaterialValue = DataModelSupport.DoubleFromString(arrayParts[23]);

                    // Lighting Color
                    tha.LightColor = DataModelSupport.SolidColorBrushDataFromString(arrayParts[24]);

                    // OutLINE (Background outline to cover wrap gaps)
                    tha.PathData = arrayParts[25];

                    // OutLINE Parameters
                    tha.OutlineColor = DataModelSupport.SolidColorBrushDataFromString(arrayParts[26]);
                    tha.OutlineThickness = DataModelSupport.DoubleFromString(arrayParts[27]);

                    // Perspective Parameters
                    tha.CameraPerspective = DataModelSupport.BooleanFromString(arrayParts[28]);

                    // From new headline reference... Bulge 2 multiplier
                    tha.Bulge2Multiplier = DataModelSupport.DoubleFromString(arrayParts[29]);
                    // Fields 29 to 35 describe the second bulge, the face and depth gap, the
                    // tessellation count and the BulgeOut flag.
                    tha.Bulge2Center = new PointData();

                    // Bulge 2 centers
                    tha.Bulge2Center.X = DataModelSupport.DoubleFromString(arrayParts[30]);
                    tha.Bulge2Center.Y = DataModelSupport.DoubleFromString(arrayParts[31]);

                    // Bulge 2 widths
                    tha.Bulge2Width = DataModelSupport.DoubleFromString(arrayParts[32]);

                    // Depth/Face lock gap
                    tha.FaceDepthGap = DataModelSupport.DoubleFromString(arrayParts[33]);

                    // Depth/Face tesselation
                    tha.FaceTesselation = DataModelSupport.IntFromString(arrayParts[34]);
                    tha.BulgeOut = DataModelSupport.BooleanFromString(arrayParts[35]);
                }
            }

            return lstRet;
        }
        #endregion

        #region Color Palettes
        // Legacy File EnumAssetType.ColorPalette
        internal static List<Asset> GetPalettes(Database db, EnumAssetType enumAssetType)
        {
            // Uses the same graph-based selection as the headlines, but under a GraphRoot of type
            // ColorPalette.
            string sClause = String.Concat("SELECT gaTo, aAsset, aFriendly FROM Assets, GraphArc ",
                " WHERE aId = gaTo AND aType IN ( ",
                (long)enumAssetType, " ) AND gaGraph IN (SELECT grId FROM GraphRoot WHERE grType = ",
                (long)GraphRootType.ColorPalette, " ) ORDER BY gaFrom, gaSeq;");

            List<List<object>> lloPalette;
            List<Asset> lstRet = GetGenericNamedAssets(db, enumAssetType, sClause, out lloPalette);

            if ((null == lstRet) || (lstRet.Count == 0))
            {
                return null;
            }

            AssetFinder assetSearcher = new AssetFinder();

            foreach (List<object> llo in lloPalette)
            {
                Guid g = (Guid)llo[1];
                // Get the palette blob
                byte[] blob = GetBytes(db, g, false);

                // Easier than version in data gateway
                assetSearcher.Id = g;

                SolidColorPaletteAsset scpa = lstRet.Find(assetSearcher.MatchesByAssetId) as SolidColorPaletteAsset;

                if ((null != blob) && (null != scpa))
                {
                    System.Text.UnicodeEncoding uni = new UnicodeEncoding();
                    // The palette payload is UTF-16 text with one color per line as four
                    // tab-separated integers A, R, G, B; "255\t0\t128\t64" becomes A 255, R 0, G
                    // 128, B 64.
                    string sBlob = uni.GetString(blob);

                    System.IO.StringReader sreader = new System.IO.StringReader(sBlob);
                    string sLine;

                    while (null != (sLine = sreader.ReadLine()))
                    {
                        string[] retSplit = sLine.Split(new char[] { '\t' });

                        // Lines without exactly four fields are skipped, and Colors is created
                        // only when a valid line appears, so a palette with none keeps its
                        // previous Colors value.
                        if (4 == retSplit.Length)
                        {
                            // Allocate
                            if (null == scpa.Colors)
                            {
                                scpa.Colors = new List<SolidColorBrushData>();
                            }

                            // Add
                            SolidColorBrushData scbd = new SolidColorBrushData();

                            int q, r, s, t;
                            // A failed TryParse leaves 0, and the byte cast keeps only the low 8
                            // bits, so 300 becomes 44 and -1 becomes 255.
                            int.TryParse(retSplit[0], out q);
                            int.TryParse(retSplit[1], out r);
                            int.TryParse(retSplit[2], out s);
                            int.TryParse(retSplit[3], out t);

                            scbd.A = (byte)q;
                            scbd.R = (byte)r;
                            scbd.G = (byte)s;
                            scbd.B = (byte)t;

                            scpa.Colors.Add(scbd);
                        }
                    }
                }
            }

            return lstRet;
        }
        #endregion

        #region Paperstock Handling
        // Legacy file EnumAssetType.Paperstock
        internal static List<Asset> GetPaperStocks(Database db, EnumAssetType enumAssetType)
        {
            // Nested query: the inner SELECT lists the Guids of this type and the outer one
            // reloads aId, aAsset and aFriendly for them.
            string sAssetsOfType = String.Concat("SELECT aAsset FROM Assets WHERE aType IN ( ", (long)enumAssetType, " ) ");

            string sClause = String.Concat("SELECT aId, aAsset, aFriendly FROM Assets WHERE aAsset IN ( ", sAssetsOfType, " );");

            List<List<object>> lstPaper;
            List<Asset> lstRet = GetGenericNamedAssets(db, enumAssetType, sClause, out lstPaper);

            // A null result comes straight back to the caller.
            if ((null == lstRet) || lstRet.Count == 0)
            {
                return lstRet;
            }

            // The capacity of 40 characters per asset only sizes the builder; ids are joined with
            // "," and no space, e.g. "3,8,15".
            System.Text.StringBuilder sb = new StringBuilder(lstRet.Count * 40);
            bool bNotFirst = true;

            foreach (List<object> llo in lstPaper)
            {
                if (bNotFirst)
                {
                    bNotFirst = false;
                }
                else
                {
                    sb.Append(",");
                }

                sb.Append((long)llo[0]);
            }

            string sIdList = sb.ToString();
            List<List<object>> lloFloatAttrs;
            List<List<object>> lloIntAttrs;
            List<List<object>> lloBoolAttrs;
            List<List<object>> lloTextAttrs;

            // Four batched queries fetch every float, integer, boolean and text attribute of all
            // the paperstocks at once; values are picked in memory by getFloatAttr, getIntAttr,
            // getBoolAttr and getTextAttr.
            db.FetchList("SELECT afaAsset, afaKey, afaValue FROM AssetFloatAttrs WHERE afaAsset IN ( " + sIdList + " );", out lloFloatAttrs);
            db.FetchList("SELECT aiaAsset, aiaKey, aiaValue FROM AssetIntegerAttrs WHERE aiaAsset IN ( " + sIdList + " );", out lloIntAttrs);
            db.FetchList("SELECT abaAsset, abaKey, abaValue FROM AssetBooleanAttrs WHERE abaAsset IN ( " + sIdList + " );", out lloBoolAttrs);
            db.FetchList("SELECT ataAsset, ataKey, ataValue FROM AssetTextAttrs WHERE ataAsset IN ( " + sIdList + " );", out lloTextAttrs);

            for (int iter = 0; iter < lstRet.Count; ++iter)
            {
                long rowId = -1;

                // Each built asset is mapped back to its numeric row id by Guid, because lstRet
                // can be shorter than lstPaper; -1 means no match, and then no attributes are set.
                for (int scan = 0; scan < lstPaper.Count; ++scan)
                {
                    Guid g = (Guid)lstPaper[scan][1];

                    if (g == lstRet[iter].Id)
                    {
                        rowId = (long)lstPaper[scan][0];
                        break;
                    }
                }

                if (-1 != rowId)
                {
                    (lstRet[iter] as PaperstockAsset).ColumnGutter = getFloatAttr(ref lloFloatAttrs, rowId, (long)EnumAssetAttr.PaperstockColumnGutter);
                    (lstRet[iter] as PaperstockAsset).RowGutter = getFloatAttr(ref lloFloatAttrs, rowId, (long)EnumAssetAttr.PaperstockRowGutter);
                    (lstRet[iter] as PaperstockAsset).PsWidth = getFloatAttr(ref lloFloatAttrs, rowId, (long)EnumAssetAttr.PaperstockWidth);
                    (lstRet[iter] as PaperstockAsset).PsHeight = getFloatAttr(ref lloFloatAttrs, rowId, (long)EnumAssetAttr.PaperstockHeight);
                    (lstRet[iter] as PaperstockAsset).TopIndent = getFloatAttr(ref lloFloatAttrs, rowId, (long)EnumAssetAttr.PaperstockTopIndent);
                    (lstRet[iter] as PaperstockAsset).LeftIndent = getFloatAttr(ref lloFloatAttrs, rowId, (long)EnumAssetAttr.PaperstockLeftIndent);

                    (lstRet[iter] as PaperstockAsset).Unit = (EnumMeasurementUnit)getIntAttr(ref lloIntAttrs, rowId, (long)EnumAssetAttr.PaperstockMeasurementUnit);
                    (lstRet[iter] as PaperstockAsset).NumCols = getIntAttr(ref lloIntAttrs, rowId, (long)EnumAssetAttr.PaperstockCols);
                    (lstRet[iter] as PaperstockAsset).NumRows = getIntAttr(ref lloIntAttrs, rowId, (long)EnumAssetAttr.PaperstockRows);

                    (lstRet[iter] as PaperstockAsset).IsCircular = getBoolAttr(ref lloBoolAttrs, rowId, (long)EnumAssetAttr.PaperstockIsCircular);
                    (lstRet[iter] as PaperstockAsset).IsDisabled = getBoolAttr(ref lloBoolAttrs, rowId, (long)EnumAssetAttr.ProductIsDisabled);

                    // Missing values fall back to each helper's default: 0.0 for floats, -1 for
                    // integers, false for flags and an empty string for text, which GuidFromString
                    // receives for these two Guids.
                    string sUniqueLayoutId = getTextAttr(ref lloTextAttrs, rowId, (long)EnumAssetAttr.PaperstockUniqueLayoutGuid);
                    (lstRet[iter] as PaperstockAsset).UniqueLayoutGuid = DataModelSupport.GuidFromString(sUniqueLayoutId);

                    string sAssocProjTypeId = getTextAttr(ref lloTextAttrs, rowId, (long)EnumAssetAttr.PaperstockAssociatedProjectTypeGuid);
                    (lstRet[iter] as PaperstockAsset).AssociatedProjectType = DataModelSupport.GuidFromString(sAssocProjTypeId);
                }
            }

            return lstRet;
        }

        /// <summary>
        /// Scans rows shaped [asset, key, value] for the first exact match; a null list or no match
        /// gives false, and the list is passed by ref but not reassigned here.
        /// </summary>
        internal static bool getBoolAttr(ref List<List<object>> lloBoolAttrs, long Id, long key)
        {
            if (null != lloBoolAttrs)
            {
                foreach (List<object> llo in lloBoolAttrs)
                {
                    long rowAssetId = (long)llo[0];
                    long rowKey = (long)llo[1];

                    if (rowAssetId == Id && rowKey == key)
                    {
                        return (bool)llo[2];
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Gives -1 when no row matches, so a missing measurement unit casts to EnumMeasurementUnit
        /// with the value -1.
        /// </summary>
        internal static long getIntAttr(ref List<List<object>> lloIntAttrs, long Id, long key)
        {
            if (null != lloIntAttrs)
            {
                foreach (List<object> llo in lloIntAttrs)
                {
                    long rowAssetId = (long)llo[0];
                    long rowKey = (long)llo[1];

                    if (rowAssetId == Id && rowKey == key)
                    {
                        return (long)llo[2];
                    }
                }
            }

            return -1;
        }

        /// <summary>
        /// Gives 0.0 when no row matches; the stored value must be a boxed double for the cast.
        /// </summary>
        internal static double getFloatAttr(ref List<List<object>> lloFloatAttrs, long Id, long key)
        {
            if (null != lloFloatAttrs)
            {
                foreach (List<object> llo in lloFloatAttrs)
                {
                    long rowAssetId = (long)llo[0];
                    long rowKey = (long)llo[1];

                    if (rowAssetId == Id && rowKey == key)
                    {
                        return (double)llo[2];
                    }
                }
            }

            return 0d;
        }

        /// <summary>
        /// Gives an empty string when no row matches.
        /// </summary>
        internal static string getTextAttr(ref List<List<object>> lloTextAttrs, long Id, long key)
        {
            if (null != lloTextAttrs)
            {
                foreach (List<object> llo in lloTextAttrs)
                {
                    long rowAssetId = (long)llo[0];
                    long rowKey = (long)llo[1];

                    if (rowAssetId == Id && rowKey == key)
                    {
                        return (string)llo[2];
                    }
                }
            }

            return string.Empty;
        }

        //.. From the data gateway file - fairly generic
        //.. This is used as a top level asset getter... deals with only one database
        internal static long getAssetId(Database db, Guid Id)
        {
            // Gives -1 for a null database; otherwise whatever getIntValue returns for the Guid,
            // which callers compare against -1 for not found.
            if (null != db)
            {
                long lRet = db.getIntValue("SELECT aId FROM Assets WHERE aAsset = " + db.sqlGuid(Id) + ";");
                return lRet;
            }

            return -1;
        }

        internal static string getFavorite(Database db, Guid Id)
        {
            // Favorites are stored in ExtendedAttrs keyed by the Guid rather than in the typed
            // attribute tables.
            string sRet = db.getStringValue(
              String.Concat("SELECT eaValue FROM ExtendedAttrs WHERE eaAsset = ",
              db.sqlGuid(Id), " AND eaKey = ", (long)EnumExtendedAttributes.Favorite, ";")
              );

            return sRet;
        }
        #endregion

        #region Print Alignment
        //Legacy file EnumAssetType.PrintAlignment
        internal static List<Asset> GetPrintAlignment(Database db, EnumAssetType enumAssetType, string Filter)
        {
            List<Asset> lstRet;
            List<List<object>> lloPrintAlignment;

            // Filters by exact friendly name; double quotes in Filter are doubled, so a"b becomes
            // "a""b", and a null Filter is concatenated as nothing.
            string sClause = String.Concat("SELECT aId, aAsset, aFriendly FROM Assets WHERE aType = ",
                (int)enumAssetType, " AND aFriendly = \"", (null == Filter) ? null : Filter.Replace("\"", "\"\""), "\";"
                );

            lstRet = GetGenericNamedAssets(db, enumAssetType, sClause, out lloPrintAlignment);

            if (null != lstRet)
            {
                // foreach casts every element to PrintAlignmentAsset, so each asset built for this
                // type must be one.
                foreach (PrintAlignmentAsset pa in lstRet)
                {
                    long uniqueId = -1;

                    // Finds the numeric row id by Guid; if none matches, uniqueId stays -1 and
                    // every attribute query below runs with that id.
                    for (int iter = 0; iter < lloPrintAlignment.Count; ++iter)
                    {
                        Guid g = (Guid)lloPrintAlignment[iter][1];
                        if (g == pa.Id)
                        {
                            uniqueId = (long)lloPrintAlignment[iter][0];
                            break;
                        }
                    }

                    pa.ConstructedFromDefaults = getAssetBoolAttribute(db, (int)uniqueId, EnumAssetAttr.PrintAlignmentConstructedFromDefaults);

                    string sId = GetAssetStringAttribute(db, (int)uniqueId, EnumAssetAttr.PrintAlignmentPaperstockGuid);
                    pa.PaperstockId = DataModelSupport.GuidFromString(sId);

                    // Integer attributes are cast through int into PageOrientation and
                    // UnitConversion.Unit without a range check.
                    pa.Orientation = (PageOrientation)(int)getAssetIntAttribute(db, (int)uniqueId, EnumAssetAttr.PrintAlignmentOrientation);
                    pa.SelectedUnits = (UnitConversion.Unit)(int)getAssetIntAttribute(db, (int)uniqueId, EnumAssetAttr.PrintAlignmentSelectedUnits);

                    pa.UserLineABottomToPageBottom = getAssetFloatAttribute(db, (int)uniqueId, EnumAssetAttr.PrintAlignmentUserLineABottomToPageBottom);
                    pa.UserLineBRightToPageRight = getAssetFloatAttribute(db, (int)uniqueId, EnumAssetAttr.PrintAlignmentUserLineBRightToPageRight);
                    pa.UserPageLeftToLineA = getAssetFloatAttribute(db, (int)uniqueId, EnumAssetAttr.PrintAlignmentUserPageLeftToLineA);
                    pa.UserPageLeftToLineB = getAssetFloatAttribute(db, (int)uniqueId, EnumAssetAttr.PrintAlignmentUserPageLeftToLineB);
                    pa.UserPageTopToLineA = getAssetFloatAttribute(db, (int)uniqueId, EnumAssetAttr.PrintAlignmentUserPageTopToLineA);
                    pa.UserPageTopToLineB = getAssetFloatAttribute(db, (int)uniqueId, EnumAssetAttr.PrintAlignmentUserPageTopToLineB);
                }
            }
            return lstRet;
        }
        #endregion

        #region Product Check
        /// <summary>
        /// Fixed Guid that the GlobalProductSettings asset of an accepted database must carry;
        /// CheckDbReadOperations returns false for any other.
        /// </summary>
        static readonly Guid productGuid = new Guid("3E4BED9C-627B-DC40-8C54-FDAEAA7A3CC3");

        // Returns true if the file is product-ready enough to continue, fires exceptions otherwise
        internal static bool CheckDbReadOperations(Database db)
        {
            // A null database is simply reported as not readable.
            if (null == db)
            {
                return false;
            }

            // Product existence check!
            Guid productId = getSingleAssetIdByType(db,
                EnumAssetType.GlobalProductSettings, "");

            // A file with no GlobalProductSettings asset is rejected by exception after
            // flushConnections closes its connections; the message depends on whether DataSource
            // ends with SKU.DatabaseExtension, compared case-insensitively.
            if (Guid.Empty == productId)
            {
                string sDs = db.DataSource;
                // Closes connection
                db.flushConnections();

                // If there is not product GUID, we have to be from PS2...
                if (sDs.EndsWith(SKU.DatabaseExtension, StringComparison.InvariantCultureIgnoreCase))
                {
                    // We will tell them we have a problem in 2.0...
                    throw new Exception("There was a problem reading from the database.");
                }
                else
                {
                    // We will tell them that the file is not printshop 3.0 format
                    throw new Exception("The file does not appear to be a TPS 3.0 or TPS 2.0 formatted project file.");
                }
            }

            // Check that the product is correct
            if (productId != productGuid)
            {
                return false;
            }

            // The product asset must also have a non-empty friendly name; null or empty returns
            // false.
            string sProduct = db.getStringValue("SELECT aFriendly FROM Assets WHERE aAsset = " + db.sqlGuid(productGuid) + ";");

            if ((null == sProduct) || (0 >= sProduct.Length))
            {
                return false;
            }

            // And that it is readable - we have so many issues with file reading, this is the "guard"
            return true;
        }
        #endregion

        #region Guide/Line Handling

        internal static List<Asset> GetGuideLineAssets(Database database, EnumAssetType eat)
        {
            // Loads every guide line of type eat and attaches each one's payload through a
            // separate GetBytes query.
            List<Asset> aList = GetGenericNamedAssets(database, eat);

            if (null != aList)
            {
                foreach (Asset a in aList)
                {
                    byte[] blob = GetBytes(database, a.Id, false);
                    (a as GuideLineAsset).Blob = blob;
                }
            }

            return aList;
        }

        internal static List<Asset> GetGuideLineAssets(Database database, Guid parentId, EnumAssetType eat)
        {
            // Same as the overload above, limited to children of parentId in GraphArc order.
            List<Asset> aList = GetGenericChildAssets(database, parentId, eat);

            if (null != aList)
            {
                foreach (Asset a in aList)
                {
                    byte[] blob = GetBytes(database, a.Id, false);
                    (a as GuideLineAsset).Blob = blob;
                }
            }

            return aList;
        }

        internal static List<Asset> GetGuideAssets(Database database)
        {
            return GetGuideAssets(database, Guid.Empty);
        }

        internal static List<Asset> GetGuideAssets(Database database, Guid parentId)
        {
            List<Asset> aList = null;
            
            // Guid.Empty means all guides in the database; any other Guid loads only that parent's
            // guides.
            if (Guid.Empty == parentId)
            {
                aList = GetGenericNamedAssets(database, EnumAssetType.Guide);
            }
            else
            {
                aList = GetGenericChildAssets(database, parentId, EnumAssetType.Guide);
            }

            if (null != aList)
            {
                foreach (Asset a in aList)
                {
                    byte[] blob = GetBytes(database, a.Id, false);
                    (a as GuideAsset).Blob = blob;

                    // Each guide then gets its GuideLine children appended in stored order;
                    // Children must already be non-null on the GuideAsset because only AddRange is
                    // called.
                    List<Asset> lines = GetGuideLineAssets(database, a.Id, EnumAssetType.GuideLine);
                    if (null != lines)
                    {
                        (a as GuideAsset).Children.AddRange(lines);
                    }
                }
            }

            return aList;
        }
        #endregion

        #region Project Support

        internal static List<Asset> GetProjectAssets(Database database, EnumAssetType eat)
        {
            // Loads all assets of type eat and attaches each one's payload; the thumbnail is not
            // read here.
            List<Asset> aList = GetGenericNamedAssets(database, eat);

            if (null != aList)
            {
                foreach (Asset a in aList)
                {
                    byte[] blob = GetBytes(database, a.Id, false);
                    (a as ProjectAsset).Blob = blob;
                }
            }

            return aList;
        }
        #endregion
    }
}
