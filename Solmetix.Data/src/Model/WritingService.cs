/*
 * Persists assets into a relational asset store. It writes each asset's Assets row, its content
 * and render bytes in two blob tables, and typed attribute rows: integer, float, boolean, text,
 * object and extended key/value. It also links assets into parent/child graphs and attaches
 * upper-cased search tags. WriteAsset and PerformWrite drive most writes inside a Database
 * transaction, and new row keys come from getNext, which either queries the current largest key or
 * increments a per-database cache. Renders can be queued in a locked in-memory list and flushed
 * later by WriteThumbnails, while deletion unlinks graph arcs and tags, then removes blob,
 * attribute and Assets rows and the extended attributes. Most helpers look a row up first, insert
 * when the lookup yields -1 and update otherwise.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Solmetix.PrintShop.Resources;
using Solmetix.Common.Data;

namespace Solmetix.Data.Model
{
    /// <summary>
    /// A single working instance is reached through Writer. Each construction stores itself in the
    /// static _this, so Writer returns the most recently built instance and is null until the
    /// constructor has run once.
    /// </summary>
    class WritingService
    {
        /// <summary>
        /// Backing field for Writer; every constructor call overwrites it and nothing here clears
        /// it.
        /// </summary>
        private static WritingService _this = null;
        /// <summary>
        /// Replaced with a new WriteDatabase on every Init call, so calling Init again discards the
        /// previous one.
        /// </summary>
        private WriteDatabase wd;

        internal static WritingService Writer
        {
            get { return _this; }
        }

        /// <summary>
        /// Guards thumbnailCache. Inside this class the list is read, counted, appended to and
        /// trimmed only while this object is held through lock or Monitor.
        /// </summary>
        private object thumbnailCacheLock;
        /// <summary>
        /// Renders queued for a later WriteThumbnails flush, kept in insertion order. Only entries
        /// that are Asset instances are ever written or matched for removal, and the same asset may
        /// appear more than once.
        /// </summary>
        internal List<IAssetRender> thumbnailCache;

        /// <summary>
        /// The lock object is created before the list so that the list is first published under it.
        /// The instance then registers itself as Writer and builds its WriteDatabase through Init.
        /// </summary>
        internal WritingService()
        {
            thumbnailCacheLock = new object();

            lock (thumbnailCacheLock)
            {
                thumbnailCache = new List<IAssetRender>();
            }

            // Assigned before Init so Writer already returns this instance while Init runs.
            _this = this;
            this.Init();
        }

        internal void Init()
        {
            wd = new WriteDatabase();
        }



        /// <summary>
        /// Stores asset content bytes in the Blobs table through _WriteBytes and returns the bId
        /// used, or -1 when the statement fails.
        /// </summary>
        private long WriteBlobData(Database db, bool Exists, long id, byte[] buf)
        {
            long ret = _WriteBytes(db, false, Exists, id, buf);

            return (ret);
        }

        /// <summary>
        /// Stores rendered thumbnail bytes in the RenderedBlobs table through _WriteBytes and
        /// returns the rbId used, or -1 when the statement fails.
        /// </summary>
        private long WriteThumbData(Database db, bool Exists, long id, byte[] buf)
        {
            long ret = _WriteBytes(db, true, Exists, id, buf);
            return (ret);
        }

        /// <summary>
        /// Shared writer for both blob tables. thumb picks the table and its key, signature and
        /// data columns, and Exists with id picks an UPDATE of that key or an INSERT at a fresh
        /// one. The MD5 signature of buf is stored beside the bytes, and the returned key is what
        /// callers put into aBlobs or aRenders. Example: Exists true with id 7 updates row 7 and
        /// returns 7; Exists true with id -1 inserts at the next free key, such as 42 when the
        /// largest key is 41.
        /// </summary>
        private long _WriteBytes(Database db, bool thumb, bool Exists, long id, byte[] buf)
        {
            string table;
            string fieldKey;
            string fieldSig;
            string fieldData;

            if (thumb)
            {
                table = "RenderedBlobs";
                fieldKey = "rbId";
                fieldSig = "rbSignature";
                fieldData = "rbBlob";
            }
            else
            {
                table = "Blobs";
                fieldKey = "bId";
                fieldSig = "bSignature";
                fieldData = "bBlob";
            }

            // Callers pass Exists true with id -1 when the Assets row holds no link, because the
            // aBlobs or aRenders lookup found nothing. That case becomes an insert at a freshly
            // allocated key rather than an update of row -1.
            if (!Exists)
                id = getNext(db, table, fieldKey);
            else if (-1 == id)
            {
                Exists = false;
                id = getNext(db, table, fieldKey);
            }

            // The digest string is parsed into a Guid for the signature column, so identical byte
            // arrays get identical signatures. buf must be non-null here; both callers check that
            // before calling.
            string sig = Database.ComputeMD5(buf);
            Guid g = new Guid(sig);

            string sql;
            object[] parameters;
            if (Exists)
            {
                parameters = new object[2];
                parameters[0] = db.CreateDataParameter(fieldSig, g);
                parameters[1] = db.CreateDataParameter(fieldData, buf);
                // Only the signature and data travel as parameters, in the same order as the two ?
                // marks. The key is a number produced by this code and is written straight into
                // the WHERE clause.
                sql = "UPDATE " + table + " SET " + fieldSig + " = ?, " + fieldData + " = ? WHERE " + fieldKey + " = " + id + ";";
            }
            else
            {
                // The INSERT has no column list, so the three parameters must follow the table's
                // column order: key, signature, data.
                parameters = new object[3];
                parameters[0] = db.CreateDataParameter(fieldKey, id);
                parameters[1] = db.CreateDataParameter(fieldSig, g);
                parameters[2] = db.CreateDataParameter(fieldData, buf);

                sql = "INSERT INTO " + table + " VALUES (?,?,?);";
            }

            // As in every parameterized write in this class, the statement goes through
            // sqlParameterizedQuery and the returned text is executed with the same parameter
            // array.
            sql = db.sqlParameterizedQuery(sql, parameters);

            bool ok = db.executeParameterizedNonQuery(sql, parameters);
            // A failed write yields -1, which WriteAssetData turns into a NULL link on the Assets
            // row.
            if (!ok)
                return -1;

            return (id);
        }

        /// <summary>
        /// Writes the Assets row itself. exists chooses an UPDATE of row existingId or an INSERT
        /// that uses existingId as the new aId, and id is the asset Guid. blob and thumb are the
        /// keys returned by the blob writers, with -1 stored as NULL; the result is that of the
        /// single statement.
        /// </summary>
        private bool WriteAssetData(Database db, bool exists, long existingId, Guid id, EnumAssetType eat, string friendly, long blob, long thumb)
        {
            // A null or empty friendly name is stored as an empty string, so aFriendly is never
            // written as NULL.
            if ((null == friendly) || (0 >= friendly.Length))
                friendly = String.Empty;

            object[] parameters;
            string sql;
            
            if (exists)
            {
                // The UPDATE changes only the type, the friendly name and the two blob links;
                // aAsset and aDisabled keep their stored values.
                parameters = new object[4];
                parameters[0] = db.CreateDataParameter("aType", (long)eat);
                parameters[1] = db.CreateDataParameter("aFriendly", friendly);
                if (-1 == blob)
                    parameters[2] = db.CreateDataParameter("aBlobs", DBNull.Value);
                else
                    parameters[2] = db.CreateDataParameter("aBlobs", blob);
                if (-1 == thumb)
                    parameters[3] = db.CreateDataParameter("aRenders", DBNull.Value);
                else
                    parameters[3] = db.CreateDataParameter("aRenders", thumb);

                sql = db.sqlParameterizedQuery("UPDATE Assets SET aType = ?, aFriendly = ?, aBlobs = ?, aRenders = ? WHERE aId = " + existingId + ";", parameters);
            }
            else
            {
                // The INSERT has no column list, so the seven values follow table order: aId,
                // aAsset, aType, aFriendly, aDisabled (false for a new row), aBlobs, aRenders.
                parameters = new object[7];
                parameters[0] = db.CreateDataParameter("aId", (int)existingId);
                parameters[1] = db.CreateDataParameter("aAsset", id);
                parameters[2] = db.CreateDataParameter("aType", (int)eat);
                parameters[3] = db.CreateDataParameter("aFriendly", friendly);
                parameters[4] = db.CreateDataParameter("aDisabled", false);
                if (-1 == blob)
                    parameters[5] = db.CreateDataParameter("aBlobs", DBNull.Value);
                else
                    parameters[5] = db.CreateDataParameter("aBlobs", (int)blob);
                if (-1 == thumb)
                    parameters[6] = db.CreateDataParameter("aRenders", DBNull.Value);
                else
                    parameters[6] = db.CreateDataParameter("aRenders", (int)thumb);

                sql = db.sqlParameterizedQuery("INSERT INTO Assets VALUES (?, ?, ?, ?, ?, ?, ?);", parameters);
            }

            bool results = db.executeParameterizedNonQuery(sql, parameters);
            return (results);
        }

        /// <summary>
        /// Encodes with UnicodeEncoding's defaults, UTF-16 little-endian without a byte order mark,
        /// so each char becomes two bytes; for example AB gives four bytes.
        /// </summary>
        private byte[] StringToByteArray(string s)
        {
            UnicodeEncoding encoding = new UnicodeEncoding();
            byte[] b = encoding.GetBytes(s);
            return b;
        }

        /// <summary>
        /// Appends under the cache lock without checking for an existing entry for the same asset;
        /// WriteThumbnails writes only the first entry per asset Id in one flush.
        /// </summary>
        internal void addItemToThumbCache(IAssetRender img)
        {
            lock (thumbnailCacheLock)
            {
                thumbnailCache.Add(img);
            }
        }

        /// <summary>
        /// Removes the first cached entry that is an Asset with the given Id and then stops, so a
        /// second entry for the same Id stays until another call. Entries that are not Asset
        /// instances never match.
        /// </summary>
        internal void removeItemFromThumbCache(Guid assetId)
        {
            int index;
            Asset a;

            lock (thumbnailCacheLock)
            {
                if ((null != thumbnailCache) && (0 < thumbnailCache.Count))
                {
                    for (index = 0; index < thumbnailCache.Count; index++)
                    {
                        a = thumbnailCache[index] as Asset;

                        if ((null != a) && (a.Id == assetId))
                        {
                            thumbnailCache.RemoveAt(index);
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Flushes the thumbnail cache in one transaction. For each distinct cached Asset it finds
        /// or allocates the Assets row, writes the render bytes to RenderedBlobs and rewrites the
        /// Assets row with the new aRenders link. Entries leave the cache only after the whole
        /// flush succeeded, so a failed or skipped flush keeps everything queued for the next call.
        /// Success is also returned when nothing was written because the cache was empty, db was
        /// null or disk space was low.
        /// </summary>
        internal ErrorCode WriteThumbnails(Database db)
        {
            ErrorCode ret = ErrorCode.Success;

            // thumbCacheCount gives -1 for a null list and 0 for an empty one, so this one test
            // covers both.
            if ((thumbCacheCount() <= 0) || (null == db))
                return ret;

            // SQL tracing is switched off for the flush and set off again afterwards.
            if (null != db)
                db._traceSQL = false;

            //### ensure that we have appropriate amount of disk space into which we can write thumbnails
            try
            {
                // get information about the drives
                System.IO.DriveInfo[] drives = System.IO.DriveInfo.GetDrives();

                // determine which drive is authoritative
                string sourceKey = "Data Source=";
                // The disk check reads the text after the Data Source= marker as a path and
                // compares it, upper-cased, with each drive root. Example: a DataSource ending in
                // Data Source=D:\store\assets.db yields D:\store\assets.db, which starts with the
                // root D:\. When the marker is absent no drive is checked and the flush goes
                // ahead.
                int startIndex = db.DataSource.IndexOf(sourceKey);

                if ((null != drives) && (-1 != startIndex))
                {
                    // generate drive name
                    sourceKey = db.DataSource.Substring(startIndex + sourceKey.Length);

                    if ((null != sourceKey) && (0 < sourceKey.Length))
                    {
                        // search for drive name
                        foreach (System.IO.DriveInfo d in drives)
                        {
                            // Only fixed drives are compared, and the first matching drive
                            // decides. With under 20,000,000 bytes free the method logs and
                            // returns Success without writing; otherwise the loop stops at that
                            // drive. Any exception during the check is swallowed and the flush
                            // continues.
                            if ((null != d) &&
                                (System.IO.DriveType.Fixed == d.DriveType) &&
                                (sourceKey.ToUpper().StartsWith(d.Name.ToUpper())))
                            {
                                // check there is room on the proper drive
                                if (20000000 > d.AvailableFreeSpace)
                                {
                                    // log warning
                                    DataModelSupport.SLogInfoLine(d, "Low on disk free space for drive " + d.Name + ". Current set of thumbnails will not  be written to thumbnail cache.");

                                    // don't write thumbnails, but don't generate an error either
                                    return ErrorCode.Success;
                                }
                                break;
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
                // ignore exceptions and proceed
            }

            // Asset Ids written in this pass. The list makes later cache entries with an
            // already-written Id be skipped, and after a successful commit it names what to remove
            // from the cache.
            List<Guid> lRemoveIds = new List<Guid>();

            try
            {
                object lockThumb = null;
                bool bLocked = false;
                // All rows of the flush share one transaction; EndTransaction runs in the finally
                // block whether the loop completes or throws.
                db.BeginTransaction();

                // The count is re-read under the lock on every pass, so entries that other threads
                // add during the flush are also visited. The lock is never held while the database
                // is written.
                for (int i = 0; i < thumbCacheCount(); i++)
                {
                    Asset toSave = null;
                    lockThumb = null;
                    bLocked = false;
                    try
                    {
                        // Monitor.Enter with the bLocked flag lets the finally block release the
                        // lock only when it was really taken; the lock covers only the read of one
                        // element.
                        System.Threading.Monitor.Enter(lockThumb = thumbnailCacheLock, ref bLocked);
                        toSave = thumbnailCache[i] as Asset;
                    }
                    finally
                    {
                        if (bLocked)
                            System.Threading.Monitor.Exit(lockThumb);
                    }

                    if (null == toSave)
                        continue;

                    // A repeated Id is skipped, so the asset's first queued render is the one
                    // written.
                    if (lRemoveIds.Contains(toSave.Id))
                        continue;
                    lRemoveIds.Add(toSave.Id);

                    // When the asset has no Assets row yet, a new aId is allocated and the row is
                    // inserted below. A flush can therefore create the row before the asset itself
                    // is written.
                    long ExistingId = getAssetId(db, toSave.Id);
                    bool Exists = true;

                    if (-1 == ExistingId)
                    {
                        ExistingId = getNext(db, "Assets", "aId");
                        Exists = false;
                    }

                    // For an existing row the stored aRenders key is reused and its row updated in
                    // place, while a new row gets a new RenderedBlobs key. The result is -1 when
                    // the cached object has no render bytes.
                    long thumbId = WriteAssetThumbnail(db, toSave, Exists, ExistingId);
                    // Passes the stored blob key for an existing row, or -1 for a new one, so a
                    // thumbnail-only flush keeps any aBlobs link already on the Assets row.
                    WriteAssetData(db,
                                    Exists,
                                    ExistingId,
                                    toSave.Id,
                                    toSave.AssetType,
                                    toSave.FriendlyName,
                                    Exists ? db.getIntValue("SELECT aBlobs FROM Assets WHERE aId = " + ExistingId + ";") : -1,
                                    thumbId);
                }
            }
            catch (Exception e)
            {
                // Any exception is logged and reported as DBNonQueryFailed, and the cache is then
                // left untouched.
                DataModelSupport.SLogErrorLine(this, e.ToString());
                ret = ErrorCode.DBNonQueryFailed;
            }
            finally
            {
                db.EndTransaction();
            }

            if (null != db)
                db._traceSQL = false;

            //### remove all items from cache that have been written
            if (ret == ErrorCode.Success)
            {
                // Runs after EndTransaction and only on Success; removeItemFromThumbCache takes
                // its own lock for each Id.
                foreach (Guid g in lRemoveIds)
                {
                    removeItemFromThumbCache(g);
                }
            }

            return (ret);
        }

        /// <summary>
        /// Reads the count under the cache lock; -1 marks a null list.
        /// </summary>
        private int thumbCacheCount()
        {
            int ret = -1;

            lock (thumbnailCacheLock)
            {
                if (null != thumbnailCache)
                    ret = thumbnailCache.Count;
            }

            return (ret);
        }

        /// <summary>
        /// Writes one asset in full inside a single transaction: resolve or allocate its aId, write
        /// the content blob and the render, then write the Assets row with both links. Every
        /// attribute writer then gets the asset and returns true when it is not of its kind. Any
        /// writer returning false makes the result DBNonQueryFailed, as does an exception, which is
        /// logged. Type-specific description and classification text attributes are written last.
        /// </summary>
        internal ErrorCode WriteAsset(Database db, Asset Item)
        {
            ErrorCode ret = ErrorCode.Success;

            if (null != db)
                db._traceSQL = false;

            // The aId lookup runs before the transaction starts; -1 means the asset has no Assets
            // row yet.
            long ExistingId = getAssetId(db, Item.Id);

            try
            {
                db.BeginTransaction();

                bool Exists = true;

                if (-1 == ExistingId)
                {
                    ExistingId = getNext(db, "Assets", "aId");
                    Exists = false;
                }

                // The blob and render rows are written first because the keys they return go into
                // aBlobs and aRenders of the Assets row written next.
                long blobId = WriteAssetBlob(db, Item, Exists, ExistingId);
                long thumbId = WriteAssetThumbnail(db, Item, Exists, ExistingId);
                bool ok = WriteAssetData(db,
                                Exists,
                                ExistingId,
                                Item.Id,
                                Item.AssetType,
                                Item.FriendlyName,
                                blobId,
                                thumbId);

                // Each writer is called on the left of && ok, so every writer still runs after an
                // earlier one failed. Written as ok && writer(...), a failure would skip all later
                // writers.
                ok = WriteImageAssetAttributes(db, (int)ExistingId, Item) && ok;
                ok = WriteProjectAssetAttributes(db, (int)ExistingId, Item) && ok;
                if (Item is ShapeAsset)
                    ok = WriteShapeAttributes(db, (int)ExistingId, Item) && ok;
                ok = WriteRasterImageAttributes(db, (int)ExistingId, Item) && ok;

                ok = WritePaperstockAssetAttributes(db, (int)ExistingId, Item) && ok;
                ok = WriteUserProfileAssetAttributes(db, (int)ExistingId, Item) && ok;
                ok = WriteUserTrayItemAssetAttributes(db, (int)ExistingId, Item) && ok;

                ok = WriteProjectClassificationAttributes(db, (int)ExistingId, Item) && ok;
                ok = WriteProjectTypeAttributes(db, (int)ExistingId, Item) && ok;
                ok = WriteLayoutStyleAttributes(db, (int)ExistingId, Item) && ok;
                ok = WriteFacetLayoutAttributes(db, (int)ExistingId, Item) && ok;

                ok = WritePrintAlignmentAttributes(db, (int)ExistingId, Item) && ok;

                ok = WriteAssociatedProjectTypeAttributes(db, (int)ExistingId, Item) && ok;
                // A writer failure only sets the error code. The type-specific text attributes
                // below are still written and the transaction still ends normally.
                if (!ok)
                    ret = ErrorCode.DBNonQueryFailed;

                // The branches are tested in this order and only the first matching type is
                // handled. Classification values are stored as their ToString text, and a null
                // Description is skipped, so a description stored earlier stays in place.
                if (Item is ProjectSetCollectionAsset)
                {
                    ProjectSetCollectionAsset ps = Item as ProjectSetCollectionAsset;
                    setAssetTextAttribute(db, (int)ExistingId, DataModelSupport.ATTR_ASSET_PROJECT_CLASSIFICATION, ps.Classification.ToString());
                    if (null != ps.Description)
                        setAssetTextAttribute(db, (int)ExistingId, DataModelSupport.ATTR_ASSET_DESCRIPTION, ps.Description);
                }
                else if (Item is ProjectSetAsset)
                {
                    ProjectSetAsset ps = Item as ProjectSetAsset;
                    setAssetTextAttribute(db, (int)ExistingId, DataModelSupport.ATTR_ASSET_PROJECT_CLASSIFICATION, ps.Classification.ToString());
                    if (null != ps.Description)
                        setAssetTextAttribute(db, (int)ExistingId, DataModelSupport.ATTR_ASSET_DESCRIPTION, ps.Description);
                }
                else if (Item is ProjectSetItemAsset)
                {
                    ProjectSetItemAsset ps = Item as ProjectSetItemAsset;
                    if (null != ps.Description)
                        setAssetTextAttribute(db, (int)ExistingId, DataModelSupport.ATTR_ASSET_DESCRIPTION, ps.Description);
                }
                else if (Item is TemplateGroupCollectionAsset)
                {
                    TemplateGroupCollectionAsset ps = Item as TemplateGroupCollectionAsset;
                    setAssetTextAttribute(db, (int)ExistingId, DataModelSupport.ATTR_ASSET_PROJECT_CLASSIFICATION, ps.Classification.ToString());
                    if (null != ps.Description)
                        setAssetTextAttribute(db, (int)ExistingId, DataModelSupport.ATTR_ASSET_DESCRIPTION, ps.Description);
                }
                else if (Item is TemplateGroupAsset)
                {
                    TemplateGroupAsset ps = Item as TemplateGroupAsset;
                    setAssetTextAttribute(db, (int)ExistingId, DataModelSupport.ATTR_ASSET_PROJECT_CLASSIFICATION, ps.Classification.ToString());
                    if (null != ps.Description)
                        setAssetTextAttribute(db, (int)ExistingId, DataModelSupport.ATTR_ASSET_DESCRIPTION, ps.Description);
                }
                else if (Item is TemplateGroupItemAsset)
                {
                    TemplateGroupItemAsset ps = Item as TemplateGroupItemAsset;
                    // Template group items store their layout style Guid as text where the other
                    // branches store a classification.
                    setAssetTextAttribute(db, (int)ExistingId, DataModelSupport.ATTR_ASSET_LAYOUT_STYLE, ps.LayoutStyle.ToString());
                    if (null != ps.Description)
                        setAssetTextAttribute(db, (int)ExistingId, DataModelSupport.ATTR_ASSET_DESCRIPTION, ps.Description);
                }
            }
            catch (Exception e)
            {
                // The exception is logged and turned into DBNonQueryFailed; EndTransaction still
                // runs in the finally block.
                DataModelSupport.SLogErrorLine(this, e.ToString());
                ret = ErrorCode.DBNonQueryFailed;
            }
            finally
            {
                db.EndTransaction();
            }

            if (null != db)
                db._traceSQL = false;

            return (ret);
        }

        /// <summary>
        /// Writes the raster image's extended attributes, all keyed by the asset Guid rather than
        /// the integer assetId. Non-raster assets return true at once. Each call replaces ret, so
        /// the returned value is the result of the contrast write.
        /// </summary>
        private bool WriteRasterImageAttributes(Database db, int assetId, Asset Item)
        {
            bool ret = true;

            RasterImageAsset image = Item as RasterImageAsset;
            if (null == image)
                return ret;

            // The original size is inserted once and never updated afterwards; see
            // WriteRasterImageOriginalSizeAttribute.
            ret = WriteRasterImageOriginalSizeAttribute(db, image);
            ret = WriteRotationAngleAttribute(db, image.Id, image);
            ret = WriteCropMaskDataAttribute(db, image.Id, image);
            ret = WriteRasterImageSolarizeValueAttribute(db, image);
            ret = WriteRasterImagePosterizeValueAttribute(db, image);
            ret = WriteRasterImageEmbossValueAttribute(db, image);
            ret = WriteRasterImageEdgeDetectBrightnessValueAttribute(db, image);
            ret = WriteRasterImageEdgeDetectThresholdValueAttribute(db, image);
            ret = WriteRasterImageBrightnessValueAttribute(db, image);
            ret = WriteRasterImageContrastValueAttribute(db, image);

            return ret;
        }

        /// <summary>
        /// Keeps the optional contrast value in ExtendedAttrs by a four-way rule. No row and no
        /// value does nothing, no row with a value inserts, a row with a value updates, and a row
        /// without a value deletes. Example: ContrastValue 12 with no row inserts the text 12, and
        /// clearing it later deletes that row.
        /// </summary>
        private bool WriteRasterImageContrastValueAttribute(Database db, RasterImageAsset asset)
        {
            bool ret = true;

            // The lookup matches asset Guid and key; -1 means no row yet.
            int id = GetExistingExtendedAttributeId(db, asset.Id, EnumExtendedAttributes.RasterImageContrastValue);

            if (-1 == id)
            {
                if (!asset.ContrastValue.HasValue)
                {
                    return ret;
                }

                // A new eaId comes from the shared ExtendedAttrs key sequence, which every
                // extended attribute insert in this class uses.
                id = getNext(db, "ExtendedAttrs", "eaId");
                ret = InsertExtendedAttribute(db
                    , asset.Id
                    , id
                    , EnumExtendedAttributes.RasterImageContrastValue
                    , asset.ContrastValue.Value.ToString());
            }
            else
            {
                if (asset.ContrastValue.HasValue)
                {
                    ret = UpdateExtendedAttribute(db
                        , id
                        , EnumExtendedAttributes.RasterImageContrastValue
                        , asset.ContrastValue.Value.ToString());
                }
                else
                {
                    // Clearing the value removes the row entirely rather than storing an empty
                    // string.
                    ret = DeleteExtendedAttribute(db, asset.Id, EnumExtendedAttributes.RasterImageContrastValue);
                }
            }

            return ret;
        }

        /// <summary>
        /// Same four-way insert, update or delete rule as the contrast writer, applied to
        /// BrightnessValue under the RasterImageBrightnessValue key.
        /// </summary>
        private bool WriteRasterImageBrightnessValueAttribute(Database db, RasterImageAsset asset)
        {
            bool ret = true;

            int id = GetExistingExtendedAttributeId(db, asset.Id, EnumExtendedAttributes.RasterImageBrightnessValue);

            if (-1 == id)
            {
                if (!asset.BrightnessValue.HasValue)
                {
                    return ret;
                }

                id = getNext(db, "ExtendedAttrs", "eaId");
                ret = InsertExtendedAttribute(db
                    , asset.Id
                    , id
                    , EnumExtendedAttributes.RasterImageBrightnessValue
                    , asset.BrightnessValue.Value.ToString());
            }
            else
            {
                if (asset.BrightnessValue.HasValue)
                {
                    ret = UpdateExtendedAttribute(db
                        , id
                        , EnumExtendedAttributes.RasterImageBrightnessValue
                        , asset.BrightnessValue.Value.ToString());
                }
                else
                {
                    ret = DeleteExtendedAttribute(db, asset.Id, EnumExtendedAttributes.RasterImageBrightnessValue);
                }
            }

            return ret;
        }

        /// <summary>
        /// Same four-way rule, applied to EdgeDetectThreshold under the
        /// RasterImageEdgeDetectThreshold key.
        /// </summary>
        private bool WriteRasterImageEdgeDetectThresholdValueAttribute(Database db, RasterImageAsset asset)
        {
            bool ret = true;

            int id = GetExistingExtendedAttributeId(db, asset.Id, EnumExtendedAttributes.RasterImageEdgeDetectThreshold);

            if (-1 == id)
            {
                if (!asset.EdgeDetectThreshold.HasValue)
                {
                    return ret;
                }

                id = getNext(db, "ExtendedAttrs", "eaId");
                ret = InsertExtendedAttribute(db
                    , asset.Id
                    , id
                    , EnumExtendedAttributes.RasterImageEdgeDetectThreshold
                    , asset.EdgeDetectThreshold.Value.ToString());
            }
            else
            {
                if (asset.EdgeDetectThreshold.HasValue)
                {
                    ret = UpdateExtendedAttribute(db
                        , id
                        , EnumExtendedAttributes.RasterImageEdgeDetectThreshold
                        , asset.EdgeDetectThreshold.Value.ToString());
                }
                else
                {
                    ret = DeleteExtendedAttribute(db, asset.Id, EnumExtendedAttributes.RasterImageEdgeDetectThreshold);
                }
            }

            return ret;
        }

        /// <summary>
        /// Same four-way rule, applied to EdgeDetectBrightness under the
        /// RasterImageEdgeDetectBrightness key.
        /// </summary>
        private bool WriteRasterImageEdgeDetectBrightnessValueAttribute(Database db, RasterImageAsset asset)
        {
            bool ret = true;

            int id = GetExistingExtendedAttributeId(db, asset.Id, EnumExtendedAttributes.RasterImageEdgeDetectBrightness);

            if (-1 == id)
            {
                if (!asset.EdgeDetectBrightness.HasValue)
                {
                    return ret;
                }

                id = getNext(db, "ExtendedAttrs", "eaId");
                ret = InsertExtendedAttribute(db
                    , asset.Id
                    , id
                    , EnumExtendedAttributes.RasterImageEdgeDetectBrightness
                    , asset.EdgeDetectBrightness.Value.ToString());
            }
            else
            {
                if (asset.EdgeDetectBrightness.HasValue)
                {
                    ret = UpdateExtendedAttribute(db
                        , id
                        , EnumExtendedAttributes.RasterImageEdgeDetectBrightness
                        , asset.EdgeDetectBrightness.Value.ToString());
                }
                else
                {
                    ret = DeleteExtendedAttribute(db, asset.Id, EnumExtendedAttributes.RasterImageEdgeDetectBrightness);
                }
            }

            return ret;
        }

        /// <summary>
        /// Same four-way rule, applied to EmbossValue under the RasterImageEmbossValue key.
        /// </summary>
        private bool WriteRasterImageEmbossValueAttribute(Database db, RasterImageAsset asset)
        {
            bool ret = true;

            int id = GetExistingExtendedAttributeId(db, asset.Id, EnumExtendedAttributes.RasterImageEmbossValue);

            if (-1 == id)
            {
                if (!asset.EmbossValue.HasValue)
                {
                    return ret;
                }

                id = getNext(db, "ExtendedAttrs", "eaId");
                ret = InsertExtendedAttribute(db
                    , asset.Id
                    , id
                    , EnumExtendedAttributes.RasterImageEmbossValue
                    , asset.EmbossValue.Value.ToString());
            }
            else
            {
                if (asset.EmbossValue.HasValue)
                {
                    ret = UpdateExtendedAttribute(db
                        , id
                        , EnumExtendedAttributes.RasterImageEmbossValue
                        , asset.EmbossValue.Value.ToString());
                }
                else
                {
                    ret = DeleteExtendedAttribute(db, asset.Id, EnumExtendedAttributes.RasterImageEmbossValue);
                }
            }

            return ret;
        }

        /// <summary>
        /// Same four-way rule, applied to PosterizeValue under the RasterImagePosterizeValue key.
        /// </summary>
        private bool WriteRasterImagePosterizeValueAttribute(Database db, RasterImageAsset asset)
        {
            bool ret = true;

            int id = GetExistingExtendedAttributeId(db, asset.Id, EnumExtendedAttributes.RasterImagePosterizeValue);

            if (-1 == id)
            {
                if (!asset.PosterizeValue.HasValue)
                {
                    return ret;
                }

                id = getNext(db, "ExtendedAttrs", "eaId");
                ret = InsertExtendedAttribute(db
                    , asset.Id
                    , id
                    , EnumExtendedAttributes.RasterImagePosterizeValue
                    , asset.PosterizeValue.Value.ToString());
            }
            else
            {
                if (asset.PosterizeValue.HasValue)
                {
                    ret = UpdateExtendedAttribute(db
                        , id
                        , EnumExtendedAttributes.RasterImagePosterizeValue
                        , asset.PosterizeValue.Value.ToString());
                }
                else
                {
                    ret = DeleteExtendedAttribute(db, asset.Id, EnumExtendedAttributes.RasterImagePosterizeValue);
                }
            }

            return ret;
        }

        /// <summary>
        /// Same four-way rule, applied to SolarizeValue under the RasterImageSolarizeValue key; it
        /// is the first of the optional filter writers called.
        /// </summary>
        private bool WriteRasterImageSolarizeValueAttribute(Database db, RasterImageAsset asset)
        {
            bool ret = true;

            int id = GetExistingExtendedAttributeId(db, asset.Id, EnumExtendedAttributes.RasterImageSolarizeValue);

            if (-1 == id)
            {
                if (!asset.SolarizeValue.HasValue)
                {
                    return ret;
                }

                id = getNext(db, "ExtendedAttrs", "eaId");
                ret = InsertExtendedAttribute(db
                    , asset.Id
                    , id
                    , EnumExtendedAttributes.RasterImageSolarizeValue
                    , asset.SolarizeValue.Value.ToString());
            }
            else
            {
                if (asset.SolarizeValue.HasValue)
                {
                    ret = UpdateExtendedAttribute(db
                        , id
                        , EnumExtendedAttributes.RasterImageSolarizeValue
                        , asset.SolarizeValue.Value.ToString());
                }
                else
                {
                    ret = DeleteExtendedAttribute(db, asset.Id, EnumExtendedAttributes.RasterImageSolarizeValue);
                }
            }

            return ret;
        }

        /// <summary>
        /// Deletes every ExtendedAttrs row for this asset Guid and key, not only the eaId found
        /// earlier, so duplicate rows go as well.
        /// </summary>
        private static bool DeleteExtendedAttribute(Database db, Guid assetId, EnumExtendedAttributes attribute)
        {
            return db.executeNonQuery("DELETE FROM ExtendedAttrs WHERE eaAsset = " + db.sqlGuid(assetId)
                                        + " AND eaKey = " + (int)attribute + ";");
        }

        /// <summary>
        /// The rotation angle is written on every call, as an insert or an update, even when it
        /// holds its default value.
        /// </summary>
        private bool WriteRotationAngleAttribute(Database db, Guid assetId, IAssetImage asset)
        {
            return WriteExtendedAttribute(db, assetId, EnumExtendedAttributes.RasterImageRotationAngle, asset.RotationAngle.ToString());
        }

        /// <summary>
        /// A null Crop still writes a row. The null value is concatenated into the SQL as an empty
        /// string, so eaValue becomes '' rather than the row being deleted.
        /// </summary>
        private bool WriteCropMaskDataAttribute(Database db, Guid assetId, IAssetImage asset)
        {
            if (null == asset.Crop)
            {
                return WriteExtendedAttribute(db, assetId, EnumExtendedAttributes.RasterImageCropMaskData, null);
            }

            return WriteExtendedAttribute(db, assetId, EnumExtendedAttributes.RasterImageCropMaskData, asset.Crop.ToString());
        }

        /// <summary>
        /// Insert-or-update for one extended attribute with no delete case; a null value ends up
        /// stored as an empty string by the insert and update helpers.
        /// </summary>
        private bool WriteExtendedAttribute(Database db, Guid assetId, EnumExtendedAttributes enumExtendedAttributes, string value)
        {
            bool ret = true;
            int id = GetExistingExtendedAttributeId(db, assetId, enumExtendedAttributes);

            if (-1 == id)
            {
                id = getNext(db, "ExtendedAttrs", "eaId");
                ret = InsertExtendedAttribute(db, assetId, id, enumExtendedAttributes, value);
            }
            else
                ret = UpdateExtendedAttribute(db, id, enumExtendedAttributes, value);

            return ret;
        }

        /// <summary>
        /// Single quotes are doubled so the value fits inside the quoted SQL literal; for example
        /// it's becomes 'it''s'. The WHERE clause also requires the key, so an eaId holding another
        /// key is left unchanged.
        /// </summary>
        private static bool UpdateExtendedAttribute(Database db, int id, EnumExtendedAttributes attribute, string value)
        {
            string escaped = (null == value) ? null : value.Replace("'", "''");
            return db.executeNonQuery("UPDATE ExtendedAttrs SET eaValue = '" + escaped
                                        + "' WHERE eaId = " + id + " AND eaKey = " + (int)attribute + ";");
        }

        /// <summary>
        /// Insert-only: the first stored size is kept, and later writes of a changed OriginalSize
        /// change nothing. The value is width and height joined by a colon, such as 640:480.
        /// </summary>
        private static bool WriteRasterImageOriginalSizeAttribute(Database db, RasterImageAsset asset)
        {
            bool ret = true;
            int id = GetExistingExtendedAttributeId(db, asset.Id, EnumExtendedAttributes.RasterImageOriginalSize);

            if (-1 == id)
            {
                id = getNext(db, "ExtendedAttrs", "eaId");
                ret = InsertExtendedAttribute(db, asset.Id, id, EnumExtendedAttributes.RasterImageOriginalSize, asset.OriginalSize.Width.ToString() + ":" + asset.OriginalSize.Height.ToString());
            }

            return ret;
        }

        /// <summary>
        /// The INSERT has no column list, so the values follow table order: eaId, eaAsset as the
        /// sqlGuid literal, eaKey as its integer, then the quoted value with single quotes doubled.
        /// </summary>
        private static bool InsertExtendedAttribute(Database db, Guid assetId, int id, EnumExtendedAttributes attribute, string value)
        {
            string escaped = (null == value) ? null : value.Replace("'", "''");
            return db.executeNonQuery("INSERT INTO ExtendedAttrs VALUES ( "
                                        + id + ", "
                                        + db.sqlGuid(assetId) + ", "
                                        + (int)attribute + ", '" + escaped + "' );");
        }

        /// <summary>
        /// Returns the eaId of the row for this asset Guid and key; callers treat -1 as no row.
        /// </summary>
        private static int GetExistingExtendedAttributeId(Database db, Guid assetId, EnumExtendedAttributes attribute)
        {
            int id = db.getIntValue("SELECT eaId FROM ExtendedAttrs WHERE eaAsset = " + db.sqlGuid(assetId)
                        + " AND eaKey = " + (int)attribute + ";");
            return id;
        }

        /// <summary>
        /// Stores a shape's aspect ratio as a float attribute and its Editable flag as the mutable
        /// boolean attribute. The second write replaces ret, so the result reflects only the
        /// mutable flag.
        /// </summary>
        private bool WriteShapeAttributes(Database db, int id, Asset Item)
        {
            bool ret = true;

            if (Item is ShapeAsset)
            {
                ShapeAsset sa = Item as ShapeAsset;
                ret = setAssetFloatAttribute(db, id, DataModelSupport.ATTR_ASSET_ASPECT_RATIO, sa.AspectRatio);
                ret = setAssetBoolAttribute(db, id, DataModelSupport.ATTR_ASSET_MUTABLE, sa.Editable);
            }

            return ret;
        }

        /// <summary>
        /// Stores the print alignment settings. Each setter runs before its result is combined, so
        /// all ten are attempted and ok is false if any one failed. Orientation and units are
        /// stored as integers, the paperstock Guid as text and the user line distances as floats;
        /// non-print-alignment assets return true.
        /// </summary>
        private bool WritePrintAlignmentAttributes(Database db, int assetId, Asset Item)
        {
            bool ok;

            PrintAlignmentAsset pa = Item as PrintAlignmentAsset;
            if (null != pa)
            {
                ok = true;
                bool res = true;

                res = setAssetBoolAttribute(db, assetId, DataModelSupport.ATTR_ASSET_PA_CONSTRUCTED_FROM_DEFAULTS, pa.ConstructedFromDefaults);
                ok = ok && res;
                res = setAssetIntAttribute(db, assetId, DataModelSupport.ATTR_ASSET_PA_ORIENTATION, (int)pa.Orientation);
                ok = ok && res;
                res = setAssetTextAttribute(db, assetId, DataModelSupport.ATTR_ASSET_PA_PAPERSTOCK_ID, pa.PaperstockId.ToString());
                ok = ok && res;
                res = setAssetIntAttribute(db, assetId, DataModelSupport.ATTR_ASSET_PA_SELECTED_UNITS, (int)pa.SelectedUnits);
                ok = ok && res;
                res = setAssetFloatAttribute(db, assetId, DataModelSupport.ATTR_ASSET_PA_USER_LINE_A_BOTTOM_TO_PAGE_BOTTOM, pa.UserLineABottomToPageBottom);
                ok = ok && res;
                res = setAssetFloatAttribute(db, assetId, DataModelSupport.ATTR_ASSET_PA_USER_LINE_B_RIGHT_TO_PAGE_RIGHT, pa.UserLineBRightToPageRight);
                ok = ok && res;
                res = setAssetFloatAttribute(db, assetId, DataModelSupport.ATTR_ASSET_PA_USER_PAGE_LEFT_TO_LINE_A, pa.UserPageLeftToLineA);
                ok = ok && res;
                res = setAssetFloatAttribute(db, assetId, DataModelSupport.ATTR_ASSET_PA_USER_PAGE_LEFT_TO_LINE_B, pa.UserPageLeftToLineB);
                ok = ok && res;
                res = setAssetFloatAttribute(db, assetId, DataModelSupport.ATTR_ASSET_PA_USER_PAGE_TOP_TO_LINE_A, pa.UserPageTopToLineA);
                ok = ok && res;
                res = setAssetFloatAttribute(db, assetId, DataModelSupport.ATTR_ASSET_PA_USER_PAGE_TOP_TO_LINE_B, pa.UserPageTopToLineB);
                ok = ok && res;
                return ok;
            }
            return true;
        }

        /// <summary>
        /// Stores the facet layout's description, rotation, fold position, spans and side. Each
        /// line assigns ok afresh from res, which stays true, so the returned value is the result
        /// of the last write, the side. A null Description removes the stored description through
        /// setAssetTextAttribute.
        /// </summary>
        private bool WriteFacetLayoutAttributes(Database db, int assetId, Asset Item)
        {
            bool ok;

            IAssetFacetLayout fla = Item as IAssetFacetLayout;
            if (null != fla)
            {
                ok = true;
                bool res = true;
                ok = res && setAssetTextAttribute(db, assetId, DataModelSupport.ATTR_ASSET_DESCRIPTION, fla.Description);
                ok = res && setAssetFloatAttribute(db, assetId, DataModelSupport.ATTR_ASSET_FACET_ROTATION, fla.FacetRotation);
                ok = res && setAssetIntAttribute(db, assetId, 491, fla.FoldColumn);
                ok = res && setAssetIntAttribute(db, assetId, DataModelSupport.ATTR_ASSET_FACET_FOLD_COLUMN_SPAN, fla.FoldColumnSpan);
                ok = res && setAssetIntAttribute(db, assetId, 493, fla.FoldRow);
                ok = res && setAssetIntAttribute(db, assetId, DataModelSupport.ATTR_ASSET_FACET_FOLD_ROW_SPAN, fla.FoldRowSpan);
                ok = res && setAssetIntAttribute(db, assetId, DataModelSupport.ATTR_ASSET_FACET_SIDE, fla.Side);

                return ok;
            }

            return true;
        }

        /// <summary>
        /// Stores the layout style's horizontal fold count under the column key, its vertical fold
        /// count under the row key and its orientation as an integer. Each write replaces ok, so
        /// the result is that of the last one.
        /// </summary>
        private bool WriteLayoutStyleAttributes(Database db, int assetId, Asset Item)
        {
            bool ok;

            IAssetLayoutStyle lsa = Item as IAssetLayoutStyle;
            if (null != lsa)
            {
                ok = true;
                ok = setAssetIntAttribute(db, assetId, DataModelSupport.ATTR_ASSET_FLYER_FOLD_COUNT_COLUMN, lsa.HorizontalFoldCount);
                ok = setAssetIntAttribute(db, assetId, DataModelSupport.ATTR_ASSET_ORIENTATION, (int)lsa.Orientation);
                ok = setAssetIntAttribute(db, assetId, DataModelSupport.ATTR_ASSET_FLYER_FOLD_COUNT_ROW, lsa.VerticalFoldCount);

                return ok;
            }

            return true;
        }

        /// <summary>
        /// Stores the default layout and paperstock Guids as text and the NUp and SheetsCanBeAdded
        /// flags as booleans; the result is that of the last write.
        /// </summary>
        private bool WriteProjectTypeAttributes(Database db, int assetId, Asset Item)
        {
            bool ok;

            IAssetProjectType pta = Item as IAssetProjectType;
            if (null != pta)
            {
                ok = true;

                ok = setAssetTextAttribute(db, assetId, DataModelSupport.ATTR_ASSET_DEFAULT_LAYOUT, pta.DefaultLayout.ToString());
                ok = setAssetTextAttribute(db, assetId, DataModelSupport.ATTR_ASSET_DEFAULT_PAPERSTOCK, pta.DefaultPaperstock.ToString());
                ok = setAssetBoolAttribute(db, assetId, DataModelSupport.ATTR_ASSET_NUP, pta.NUp);
                ok = setAssetBoolAttribute(db, assetId, DataModelSupport.ATTR_ASSET_SHEETS_CAN_BE_ADDED, pta.SheetsCanBeAdded);

                return ok;
            }

            return true;
        }

        /// <summary>
        /// Stores the classification's description and three support flags, and a null Description
        /// deletes any stored one. The result is that of the last write.
        /// </summary>
        private bool WriteProjectClassificationAttributes(Database db, int assetId, Asset Item)
        {
            bool ok;

            IAssetProjectClassification lsa = Item as IAssetProjectClassification;
            if (null != lsa)
            {
                ok = true;
                ok = setAssetTextAttribute(db, assetId, DataModelSupport.ATTR_ASSET_DESCRIPTION, lsa.Description);

                ok = setAssetBoolAttribute(db, assetId, DataModelSupport.ATTR_ASSET_SUPPORTS_MATCH_TYPE, lsa.MatchesProjectType);
                ok = setAssetBoolAttribute(db, assetId, DataModelSupport.ATTR_ASSET_SUPPORTS_BLANK_CONSTRUCTION, lsa.SupportsBlankCreation);
                ok = setAssetBoolAttribute(db, assetId, DataModelSupport.ATTR_ASSET_SUPPORTS_TEMPLATE_CONSTRUCTION, lsa.SupportsTemplateCreation);
                return ok;
            }

            return true;
        }

        /// <summary>
        /// Finds the asset's content bytes by testing its type in a fixed order: IAssetBlob bytes,
        /// SVG path text, palette colours, the headline's settings record, a guide's blob, then a
        /// guide line's freshly serialized blob. Text sources are stored UTF-16 encoded. When no
        /// source yields bytes nothing is written and -1 is returned, which WriteAssetData stores
        /// as a NULL aBlobs.
        /// </summary>
        private long WriteAssetBlob(Database db, Asset Item, bool exists, long existingId)
        {
            long blobId = -1;

            IAssetBlob blob = Item as IAssetBlob;

            byte[] buf = null;
            if (null != blob)
            {
                buf = blob.Blob;
            }
            else
            {
                // An SVG path with null Data falls through to the later type checks instead of
                // storing an empty blob.
                IAssetSvgPath spath = Item as IAssetSvgPath;
                if ((null != spath) && (null != spath.Data))
                {
                    UnicodeEncoding encoding = new UnicodeEncoding();
                    buf = encoding.GetBytes(spath.Data);
                }
                else
                {
                    SolidColorPaletteAsset paletteAsset = Item as SolidColorPaletteAsset;
                    if ((null != paletteAsset) && (null != paletteAsset.Colors))
                    {
                        UnicodeEncoding encoding = new UnicodeEncoding();
                        StringBuilder sb = new StringBuilder();
                        // Each colour becomes one line of A, R, G and B separated by tabs and
                        // ended by AppendLine's Environment.NewLine. For example A 255, R 0, G
                        // 128, B 64 gives 255, 0, 128 and 64 joined by tabs.
                        foreach (SolidColorBrushData scbData in paletteAsset.Colors)
                        {
                            // String.Empty comes first so every + in the chain is string
                            // concatenation. If the components are numeric, starting with
                            // scbData.A + '\t' would add the tab's character code to the number
                            // instead.
                            sb.AppendLine(String.Empty + scbData.A + '\t'
                                                + scbData.R + '\t'
                                                + scbData.G + '\t'
                                                + scbData.B);
                        }
                        buf = encoding.GetBytes(sb.ToString());
                    }
                    else
                    {
                        TextHeadlineAsset headlineAsset = Item as TextHeadlineAsset;

                        if (null != headlineAsset)
                        {
                            // The headline is stored as one tab-separated record in this fixed
                            // field order, with each colour written as A,R,G,B separated by commas
                            // inside its field. A value's position in the record is its only
                            // label, so inserting or reordering fields shifts every later value.
                            // The leading String.Empty again makes the chain string concatenation.
                            string s = String.Empty + headlineAsset.Clip.Point.X + '\t'
                                    + headlineAsset.Clip.Point.Y + '\t'
                                    + headlineAsset.Clip.Width + '\t'
                                    + headlineAsset.Clip.Height + '\t'

                                    + headlineAsset.CameraPosition.X + '\t'
                                    + headlineAsset.CameraPosition.Y + '\t'
                                    + headlineAsset.CameraPosition.Z + '\t'

                                    + headlineAsset.CameraLookAt.X + '\t'
                                    + headlineAsset.CameraLookAt.Y + '\t'
                                    + headlineAsset.CameraLookAt.Z + '\t'

                                    + headlineAsset.CameraFieldOfView + '\t'

                                    + headlineAsset.TextRotation + '\t'
                                    + headlineAsset.TextDepth + '\t'

                                    + headlineAsset.Bulge1Multiplier + '\t'
                                    + headlineAsset.Bulge1Center.X + '\t'
                                    + headlineAsset.Bulge1Center.Y + '\t'
                                    + headlineAsset.Bulge1Width + '\t'

                                    + headlineAsset.RandomPerCharDisplacement + '\t'

                                    // Depth Material Color 1
                                    + headlineAsset.DepthMaterialColor1.A + ','
                                    + headlineAsset.DepthMaterialColor1.R + ','
                                    + headlineAsset.DepthMaterialColor1.G + ','
                                    + headlineAsset.DepthMaterialColor1.B + '\t'

                                    // Depth Material Color 2
                                    + headlineAsset.DepthMaterialColor2.A + ','
                                    + headlineAsset.DepthMaterialColor2.R + ','
                                    + headlineAsset.DepthMaterialColor2.G + ','
                                    + headlineAsset.DepthMaterialColor2.B + '\t'

                                    + headlineAsset.DepthMaterialValue + '\t'

                                    // Face Material Color 1
                                    + headlineAsset.FaceMaterialColor1.A + ','
                                    + headlineAsset.FaceMaterialColor1.R + ','
                                    + headlineAsset.FaceMaterialColor1.G + ','
                                    + headlineAsset.FaceMaterialColor1.B + '\t'

                                    // Face Material Color 2
                                    + headlineAsset.FaceMaterialColor2.A + ','
                                    + headlineAsset.FaceMaterialColor2.R + ','
                                    + headlineAsset.FaceMaterialColor2.G + ','
                                    + headlineAsset.FaceMaterialColor2.B + '\t'

                                    + headlineAsset.FaceMaterialValue + '\t'

                                    // Light Color
                                    + headlineAsset.LightColor.A + ','
                                    + headlineAsset.LightColor.R + ','
                                    + headlineAsset.LightColor.G + ','
                                    + headlineAsset.LightColor.B + '\t'

                                    + headlineAsset.PathData + '\t'

                                    // Outline Color
                                    + headlineAsset.OutlineColor.A + ','
                                    + headlineAsset.OutlineColor.R + ','
                                    + headlineAsset.OutlineColor.G + ','
                                    + headlineAsset.OutlineColor.B + '\t'

                                    + headlineAsset.OutlineThickness + '\t'

                                    + headlineAsset.CameraPerspective + '\t'

                                    + headlineAsset.Bulge2Multiplier + '\t'
                                    + headlineAsset.Bulge2Center.X + '\t'
                                    + headlineAsset.Bulge2Center.Y + '\t'
                                    + headlineAsset.Bulge2Width + '\t'
                                    + headlineAsset.FaceDepthGap + '\t'
                                    + headlineAsset.FaceTesselation + '\t'
                                    + headlineAsset.BulgeOut;

                            // Encoded UTF-16 like the other text sources.
                            UnicodeEncoding encoding = new UnicodeEncoding();
                            buf = encoding.GetBytes(s);
                        }
                        else
                        {
                            GuideAsset guideAsset = Item as GuideAsset;
                            // A GuideAsset's blob is used as it stands, without the serialization
                            // step that guide lines get.
                            if (null != guideAsset)
                                buf = guideAsset.Blob;
                            else
                            {
                                GuideLineAsset guideLineAsset = Item as GuideLineAsset;

                                if (null != guideLineAsset)
                                {
                                    //### serialize the guide line data into the blob
                                    guideLineAsset.SerializeBlobData();

                                    // SerializeBlobData is called first so Blob reflects the guide
                                    // line's current data; the call updates the asset object
                                    // itself.
                                    buf = guideLineAsset.Blob;
                                }
                            }
                        }
                    }
                }
            }

            if (null != buf)
            {
                // For an existing asset the current aBlobs key is read so the content row is
                // updated in place. A NULL link yields -1 and a new Blobs row is inserted instead;
                // for example aBlobs 7 updates Blobs row 7.
                if (exists && (null != buf))
                {
                    string sql = "SELECT aBlobs FROM Assets WHERE aId = " + existingId + ";";
                    blobId = db.getIntValue(sql);
                }

                if (null != buf)
                {
                    // Exists is derived from whether a stored key was found, not from the exists
                    // argument.
                    blobId = this.WriteBlobData(db, (-1 != blobId), blobId, buf);
                }
            }

            return blobId;
        }

        /// <summary>
        /// Same pattern for the render bytes of an IAssetRender, written to RenderedBlobs. A
        /// non-render asset or a null RenderBlob returns -1, so WriteAssetData writes aRenders as
        /// NULL for that asset.
        /// </summary>
        private long WriteAssetThumbnail(Database db, Asset Item, bool exists, long existingId)
        {
            long thumbId = -1;

            IAssetRender render = Item as IAssetRender;
            if (null != render)
            {
                byte[] buf = render.RenderBlob;

                // Reuses the existing render row when the Assets row links one; otherwise -1 leads
                // to an insert.
                if (exists && (null != buf))
                {
                    string sql = "SELECT aRenders FROM Assets WHERE aId = " + existingId + ";";
                    thumbId = db.getIntValue(sql);
                }

                if (null != buf)
                {
                    thumbId = this.WriteThumbData(db, (-1 != thumbId), thumbId, buf);
                }
            }

            return thumbId;
        }

        /// <summary>
        /// Returns status unchanged for non-shapes; for a shape it returns the result of writing
        /// its Editable flag as the mutable boolean attribute.
        /// </summary>
        private static bool WriteShapeAssetAttributes(int id, Asset Item, bool Overwrite, Database db, bool status)
        {
            ShapeAsset shape = Item as ShapeAsset;
            if (null != shape)
            {
                status = setAssetBoolAttribute(db, id, DataModelSupport.ATTR_ASSET_MUTABLE, shape.Editable);
            }
            return status;
        }

        /// <summary>
        /// Keeps one ImageAttributes row per integer asset id, inserting it on first write and
        /// updating it afterwards; non-image assets return true. The statement is built as literal
        /// SQL. The filename goes through SanitizeKeywordData inside quotes or becomes NULL, width
        /// and height use the invariant culture, and enums use their integer values.
        /// </summary>
        private static bool WriteImageAssetAttributes(Database db, int assetId, Asset Item)
        {
            bool ret = true;

            IAssetImage ia = Item as IAssetImage;
            if (null != ia)
            {
                long attrId = db.getIntValue("SELECT iaId FROM ImageAttributes WHERE iaAsset = " + assetId + ";");
                string sql;

                if (-1 == attrId)
                {
                    attrId = getNext(db, "ImageAttributes", "iaId");
                    // The INSERT has no column list, so the values follow table order: iaId,
                    // iaAsset, filename, width, height, unit, format, type, size, last used.
                    sql = "INSERT INTO ImageAttributes VALUES( " + attrId + ", " + assetId + ", "
                            + (null == ia.OriginalFilename ? "NULL" : "'" + DataModelSupport.SanitizeKeywordData(ia.OriginalFilename) + "'") + ", "
                            + ia.ImageWidth.ToString(System.Globalization.CultureInfo.InvariantCulture) + ", "
                            + ia.ImageHeight.ToString(System.Globalization.CultureInfo.InvariantCulture) + ", "
                            + (int)ia.ImageUnit + ", "
                            + (int)ia.ImageFormat + ", "
                            + (int)ia.ImageType + ", "
                            + ia.Size + ", "
                            + ia.LastUsed + " );";
                }
                else
                {
                    sql = "UPDATE ImageAttributes SET iaFilename = " + (null == ia.OriginalFilename ? "NULL" : "'" + DataModelSupport.SanitizeKeywordData(ia.OriginalFilename) + "'") + ", "
                            + "iaWidth = " + ia.ImageWidth.ToString(System.Globalization.CultureInfo.InvariantCulture) + ", "
                            + "iaHeight = " + ia.ImageHeight.ToString(System.Globalization.CultureInfo.InvariantCulture) + ", "
                            + "iaUnit = " + (int)ia.ImageUnit + ", "
                            + "iaFormat = " + (int)ia.ImageFormat + ", "
                            + "iaType = " + (int)ia.ImageType + ", "
                            + "iaSize = " + ia.Size + ", "
                            + "iaLastUsed = " + ia.LastUsed
                            + " WHERE iaId = " + attrId + ";";
                }

                ret = db.executeNonQuery(sql);
            }

            return ret;
        }

        /// <summary>
        /// Keeps one ProjectAttributes row per integer asset id through a parameterized INSERT or
        /// UPDATE. Only if that succeeded does it store the project's image references or its
        /// referenced project Guid. Non-project assets return true.
        /// </summary>
        private static bool WriteProjectAssetAttributes(Database db, int assetId, Asset Item)
        {
            bool ret = true;

            IAssetProject pa = Item as IAssetProject;
            if (null != pa)
            {
                long attrId = db.getIntValue("SELECT paId FROM ProjectAttributes WHERE paAsset = " + assetId + ";");
                string sql;

                // Only project set items and template group items supply a description, and only
                // template group items a layout. Every other project writes NULL and Guid.Empty,
                // so an update clears values stored there earlier.
                Guid layoutGuid = Guid.Empty;
                string description = null;

                //### project set items and template group items define the description, template group items also define the layout
                if (Item is ProjectSetItemAsset)
                {
                    description = (Item as ProjectSetItemAsset).Description;
                }
                else if (Item is TemplateGroupItemAsset)
                {
                    description = (Item as TemplateGroupItemAsset).Description;
                    layoutGuid = (Item as TemplateGroupItemAsset).LayoutStyle;
                }

                object[] parameters;
                if (-1 == attrId)
                {
                    attrId = getNext(db, "ProjectAttributes", "paId");
                    parameters = new object[9];
                    // Nine parameters in table column order for the INSERT without a column list;
                    // the UPDATE below binds the same values minus the key and the asset.
                    parameters[0] = db.CreateDataParameter("paId", attrId);
                    parameters[1] = db.CreateDataParameter("paAsset", assetId);
                    parameters[2] = db.CreateDataParameter("paVersion", pa.ProjectVersion);
                    parameters[3] = db.CreateDataParameter("paLocation", (null == pa.ProjectLocation) ? (object)DBNull.Value : (object)pa.ProjectLocation);
                    parameters[4] = db.CreateDataParameter("paClass", pa.ProjectClassification);
                    parameters[5] = db.CreateDataParameter("paLayout", layoutGuid);
                    parameters[6] = db.CreateDataParameter("paPaperstock", pa.Paperstock);
                    parameters[7] = db.CreateDataParameter("paDescription", null == description ? (object)DBNull.Value : (object)description);
                    parameters[8] = db.CreateDataParameter("paLastUsed", pa.LastUsed);
                    sql = db.sqlParameterizedQuery("INSERT INTO ProjectAttributes VALUES ( ?, ?, ?, ?, ?, ?, ?, ?, ? );", parameters);
                }
                else
                {
                    parameters = new object[7];
                    parameters[0] = db.CreateDataParameter("paVersion", pa.ProjectVersion);
                    parameters[1] = db.CreateDataParameter("paLocation", (null == pa.ProjectLocation) ? (object)DBNull.Value : (object)pa.ProjectLocation);
                    parameters[2] = db.CreateDataParameter("paClass", pa.ProjectClassification);
                    parameters[3] = db.CreateDataParameter("paLayout", layoutGuid);
                    parameters[4] = db.CreateDataParameter("paPaperstock", pa.Paperstock);
                    parameters[5] = db.CreateDataParameter("paDescription", null == description ? (object)DBNull.Value : (object)description);
                    parameters[6] = db.CreateDataParameter("paLastUsed", pa.LastUsed);
                    sql = db.sqlParameterizedQuery(
                                "UPDATE ProjectAttributes SET paVersion = ?, paLocation = ?, paClass = ?, paLayout = ?,"
                                + " paPaperstock = ?, paDescription = ?, paLastUsed = ?"
                                + " WHERE paId = " + attrId + ";", parameters);
                }

                ret = db.executeParameterizedNonQuery(sql, parameters);

                if (ret)
                {
                    // Both conditions must hold: the object is a ProjectAsset and its AssetType is
                    // Project. The image Guids are joined with commas, UTF-16 encoded and stored
                    // as an object attribute, while a reference asset instead stores its
                    // referenced project Guid as text.
                    if ((Item is ProjectAsset) && (EnumAssetType.Project == Item.AssetType))
                    {
                        ProjectAsset pra = Item as ProjectAsset;
                        string s = DataModelSupport.ConvertGuidListToString(pra.ImageIds, ',');
                        UnicodeEncoding u = new UnicodeEncoding();
                        byte[] buf = u.GetBytes(s);
                        ret = setAssetObjectAttribute(db, assetId, DataModelSupport.ATTR_ASSET_PROJECT_ASSET_REFERENCE, buf);
                    }
                    else if (Item is ProjectReferenceAsset)
                    {
                        ProjectReferenceAsset pra = Item as ProjectReferenceAsset;
                        ret = setAssetTextAttribute(db, assetId, DataModelSupport.ATTR_ASSET_PROJECT_REFERENCE, pra.ReferenceProjectGuid.ToString());
                    }
                }
            }

            return ret;
        }

        /// <summary>
        /// Stores the Editable flag of any IAssetEditable as the mutable boolean attribute; other
        /// assets return true.
        /// </summary>
        private static bool WriteEditableAttributes(Database db, int id, Asset Item)
        {
            bool ret = true;

            if (Item is IAssetEditable)
            {
                IAssetEditable ed = Item as IAssetEditable;
                ret = setAssetBoolAttribute(db, id, DataModelSupport.ATTR_ASSET_MUTABLE, ed.Editable);
            }

            return ret;
        }

        /// <summary>
        /// Stores the associated project type Guid as text for any IAssociatedProjectType; other
        /// assets return true.
        /// </summary>
        private static bool WriteAssociatedProjectTypeAttributes(Database db, int id, Asset Item)
        {
            bool ret = true;

            if (Item is IAssociatedProjectType)
            {
                IAssociatedProjectType ed = Item as IAssociatedProjectType;
                ret = setAssetTextAttribute(db, id, DataModelSupport.ATTR_ASSET_ASSOCIATED_PROJECT_TYPE, ed.AssociatedProjectType.ToString());
            }

            return ret;
        }

        /// <summary>
        /// Stores the paperstock geometry: gutters, default size and indents as floats, display
        /// unit and grid size as integers, the circular and disabled flags as booleans, and the
        /// layout Guid as text. Each write replaces ret, so the result is that of the disabled
        /// flag.
        /// </summary>
        private static bool WritePaperstockAssetAttributes(Database db, int id, Asset Item)
        {
            bool ret = true;

            if (Item is PaperstockAsset)
            {
                PaperstockAsset ed = Item as PaperstockAsset;

                // Always true after the is test above.
                if (null != ed)
                {
                    ret = setAssetFloatAttribute(db, id, DataModelSupport.ATTR_ASSET_COLUMN_GUTTER, ed.ColumnGutter);
                    ret = setAssetFloatAttribute(db, id, DataModelSupport.ATTR_ASSET_ROW_GUTTER, ed.RowGutter);
                    ret = setAssetFloatAttribute(db, id, DataModelSupport.ATTR_ASSET_DEFAULT_WIDTH, ed.PsWidth);
                    ret = setAssetFloatAttribute(db, id, DataModelSupport.ATTR_ASSET_DEFAULT_HEIGHT, ed.PsHeight);
                    ret = setAssetFloatAttribute(db, id, DataModelSupport.ATTR_ASSET_TOP_INDENT, ed.TopIndent);
                    ret = setAssetFloatAttribute(db, id, DataModelSupport.ATTR_ASSET_LEFT_INDENT, ed.LeftIndent);
                    ret = setAssetIntAttribute(db, id, DataModelSupport.ATTR_ASSET_FLYER_DISPLAY_UNIT, (int)ed.Unit);
                    ret = setAssetIntAttribute(db, id, DataModelSupport.ATTR_ASSET_PAPERSTOCK_LAYOUT_NUM_COLUMNS, ed.NumCols);
                    ret = setAssetIntAttribute(db, id, DataModelSupport.ATTR_ASSET_PAPERSTOCK_LAYOUT_NUM_ROWS, ed.NumRows);
                    ret = setAssetBoolAttribute(db, id, DataModelSupport.ATTR_ASSET_CIRCULAR, ed.IsCircular);
                    ret = setAssetTextAttribute(db, id, DataModelSupport.ATTR_ASSET_LAYOUT, ed.UniqueLayoutGuid.ToString());
                    ret = setAssetBoolAttribute(db, id, DataModelSupport.ATTR_ASSET_DISABLED, ed.IsDisabled);
                }
            }

            return ret;
        }

        /// <summary>
        /// Stores each profile field as a text attribute, and a null field deletes its stored row,
        /// so clearing a field in the profile clears it in the database. The image asset type is
        /// stored as an integer, and that last write's result is returned.
        /// </summary>
        private static bool WriteUserProfileAssetAttributes(Database db, int id, Asset Item)
        {
            bool ret = true;

            if (Item is UserProfileAsset)
            {
                UserProfileAsset upa = Item as UserProfileAsset;

                if (null != upa)
                {
                    ret = setAssetTextAttribute(db, id, DataModelSupport.ATTR_ASSET_USER_PROFILE_FIRST_NAME, upa.FirstName);
                    ret = setAssetTextAttribute(db, id, DataModelSupport.ATTR_ASSET_USER_PROFILE_LAST_NAME, upa.LastName);
                    ret = setAssetTextAttribute(db, id, DataModelSupport.ATTR_ASSET_USER_PROFILE_TITLE, upa.Title);
                    ret = setAssetTextAttribute(db, id, DataModelSupport.ATTR_ASSET_USER_PROFILE_COMPANY, upa.Company);
                    ret = setAssetTextAttribute(db, id, DataModelSupport.ATTR_ASSET_USER_PROFILE_ADDRESS1, upa.Address1);
                    ret = setAssetTextAttribute(db, id, DataModelSupport.ATTR_ASSET_USER_PROFILE_ADDRESS2, upa.Address2);
                    ret = setAssetTextAttribute(db, id, DataModelSupport.ATTR_ASSET_USER_PROFILE_CITY, upa.City);
                    ret = setAssetTextAttribute(db, id, DataModelSupport.ATTR_ASSET_USER_PROFILE_STATE, upa.State);
                    ret = setAssetTextAttribute(db, id, DataModelSupport.ATTR_ASSET_USER_PROFILE_ZIP, upa.Zip);
                    ret = setAssetTextAttribute(db, id, DataModelSupport.ATTR_ASSET_USER_PROFILE_COUNTRY, upa.Country);
                    ret = setAssetTextAttribute(db, id, DataModelSupport.ATTR_ASSET_USER_PROFILE_PHONE1, upa.Phone1);
                    ret = setAssetTextAttribute(db, id, DataModelSupport.ATTR_ASSET_USER_PROFILE_PHONE2, upa.Phone2);
                    ret = setAssetTextAttribute(db, id, DataModelSupport.ATTR_ASSET_USER_PROFILE_FAX, upa.Fax);
                    ret = setAssetTextAttribute(db, id, DataModelSupport.ATTR_ASSET_USER_PROFILE_EMAIL, upa.Email);
                    ret = setAssetTextAttribute(db, id, DataModelSupport.ATTR_ASSET_USER_PROFILE_WEBSITE, upa.Website);
                    ret = setAssetTextAttribute(db, id, DataModelSupport.ATTR_ASSET_USER_PROFILE_COLLECTION_ASSET_ID, upa.CollectionAssetId.ToString());
                    ret = setAssetTextAttribute(db, id, DataModelSupport.ATTR_ASSET_USER_PROFILE_IMAGE_ASSET_ID, upa.ImageAssetId.ToString());
                    ret = setAssetTextAttribute(db, id, DataModelSupport.ATTR_ASSET_USER_PROFILE_IMAGE_FRIENDLY_NAME, upa.ImgFriendlyName);

                    ret = setAssetIntAttribute(db, id, DataModelSupport.ATTR_ASSET_USER_PROFILE_IMAGE_ASSET_TYPE, (int)upa.ImageAssetType);
                }
            }

            return ret;
        }

        /// <summary>
        /// Stores a tray item's references and image type, then its rotation and crop as extended
        /// attributes under the tray item's own Guid. The favourite flag goes to the referenced
        /// image's Guid through SetFavorite on DbFactory.UserData, and a false flag deletes that
        /// image's favourite row. The result is that of the crop write.
        /// </summary>
        private bool WriteUserTrayItemAssetAttributes(Database db, int id, Asset Item)
        {
            bool ret = true;

            if (Item is UserTrayItemAsset)
            {
                UserTrayItemAsset upa = Item as UserTrayItemAsset;
                ret = setAssetTextAttribute(db, id, DataModelSupport.ATTR_ASSET_USERTRAYITEM_COLLECTION_ASSET_ID, upa.CollectionAssetId.ToString());
                ret = setAssetTextAttribute(db, id, DataModelSupport.ATTR_ASSET_USERTRAYITEM_IMAGE_ASSET_ID, upa.ImageAssetId.ToString());
                ret = setAssetTextAttribute(db, id, DataModelSupport.ATTR_ASSET_USERTRAYITEM_IMAGE_FRIENDLY_NAME, upa.ImgFriendlyName.ToString());
                ret = setAssetIntAttribute(db, id, DataModelSupport.ATTR_ASSET_USERTRAYITEM_IMAGE_ASSET_TYPE, (int)upa.ImageAssetType);

                ret = this.WriteRotationAngleAttribute(db, upa.Id, upa);
                ret = this.WriteCropMaskDataAttribute(db, upa.Id, upa);
                SetFavorite(upa.ImageAssetId, upa.Favorite);
            }

            return ret;
        }

        /// <summary>
        /// Hands out the next integer key for a table. With a cached connection the first request
        /// per key column queries the table and later ones add 1 to the cached value, so keys
        /// handed out but not yet inserted are not handed out again. Without the cache each call
        /// queries the current largest key, so two calls before an insert return the same key.
        /// Example: cached aiaId 10 gives 11 and stores 11.
        /// </summary>
        private static int getNext(Database db, string table, string field)
        {
            int next;

            // determine if we are caching table -> "next" mappings
            if (db.CacheConnection && (null != db._ids))
            {
                // the lookup and increment of the cached id must be atomic
                lock (db._ids)
                {
                    // The cache is keyed by column name only, so the same column name in two
                    // tables would share one counter.
                    if (db._ids.ContainsKey(field))
                    {
                        next = ((int)db._ids[field]) + 1;
                        db._ids[field] = next;
                    }
                    else
                    {
                        next = _getNext(db, table, field);
                        db._ids.Add(field, next);
                    }
                }
            }
            else
            {
                // perform direct query
                next = _getNext(db, table, field);
                // return correctly computed next number in sequence
                return next;
            }

            // return correctly computed next number in sequence
            return (next);
        }

        /// <summary>
        /// Reads the largest existing key, using descending order limited to one row. An empty
        /// table yields -1 and so key 1; otherwise the result is the largest key plus one, so 41
        /// gives 42.
        /// </summary>
        private static int _getNext(Database db, string table, string field)
        {
            int next;
            string sql;

            sql = "SELECT " + field + " FROM " + table + " ORDER BY " + field + " DESC;";
            sql = db.sqlAddLimit(sql, 1);
            next = db.getIntValue(sql);
            if (-1 == next)
                next = 1;
            else
                next++;

            return (next);
        }

        /// <summary>
        /// Insert-or-update of the single integer attribute row for this asset and key; the value
        /// is written as a plain number into the SQL.
        /// </summary>
        private static bool setAssetIntAttribute(Database db, int asset, int key, long value)
        {
            bool ret;
            long attrId = db.getIntValue("SELECT aiaId FROM AssetIntegerAttrs WHERE aiaKey = " + key
                                        + " AND aiaAsset = " + asset + ";");
            string sql;

            if (-1 == attrId)
            {
                attrId = getNext(db, "AssetIntegerAttrs", "aiaId");
                sql = "INSERT INTO AssetIntegerAttrs VALUES ( " + attrId + ", " + asset + ", " + key + ", " + value + " );";
            }
            else
            {
                sql = "UPDATE AssetIntegerAttrs SET aiaValue = " + value + " WHERE aiaId = " + attrId + ";";
            }

            ret = db.executeNonQuery(sql);
            return ret;
        }

        /// <summary>
        /// Insert, update or delete of the object attribute for this asset and key. A null value
        /// deletes the existing row, or succeeds with nothing to do when there is none; bytes are
        /// bound as a parameter.
        /// </summary>
        private static bool setAssetObjectAttribute(Database db, int asset, int key, byte[] value)
        {
            bool ret;
            long attrId = db.getIntValue("SELECT aoaId FROM AssetObjectAttrs WHERE aoaKey = " + key
                                        + " AND aoaAsset = " + asset + ";");
            object[] parameters;
            string sql;

            if (null == value)
            {
                if (-1 == attrId)
                    ret = true;
                else
                    ret = db.executeNonQuery("DELETE FROM AssetObjectAttrs WHERE aoaId = " + attrId + ";");
            }
            else
            {
                if (-1 != attrId)
                {
                    parameters = new object[1];
                    parameters[0] = db.CreateDataParameter("aoaValue", value);
                    sql = db.sqlParameterizedQuery("UPDATE AssetObjectAttrs SET aoaValue = ? WHERE aoaId = " + attrId + ";", parameters);
                    ret = db.executeParameterizedNonQuery(sql, parameters);
                }
                else
                {
                    parameters = new object[4];
                    attrId = getNext(db, "AssetObjectAttrs", "aoaId");
                    parameters[0] = db.CreateDataParameter("aoaId", attrId);
                    parameters[1] = db.CreateDataParameter("aoaAsset", asset);
                    parameters[2] = db.CreateDataParameter("aoaKey", key);
                    parameters[3] = db.CreateDataParameter("aoaValue", value);
                    sql = db.sqlParameterizedQuery("INSERT INTO AssetObjectAttrs VALUES( ?, ?, ?, ? );", parameters);
                    ret = db.executeParameterizedNonQuery(sql, parameters);
                }
            }

            return ret;
        }

        /// <summary>
        /// Same insert, update or delete rule for text. Null deletes the row while an empty string
        /// is stored as such, and text is bound as a parameter.
        /// </summary>
        private static bool setAssetTextAttribute(Database db, int asset, int key, string value)
        {
            bool ret;
            long attrId = db.getIntValue("SELECT ataId FROM AssetTextAttrs WHERE ataKey = " + key
                                        + " AND ataAsset = " + asset + ";");
            object[] parameters;
            string sql;

            if (null == value)
            {
                if (-1 == attrId)
                    ret = true;
                else
                    ret = db.executeNonQuery("DELETE FROM AssetTextAttrs WHERE ataId = " + attrId + ";");
            }
            else
            {
                if (-1 != attrId)
                {
                    parameters = new object[1];
                    parameters[0] = db.CreateDataParameter("ataValue", value);
                    sql = db.sqlParameterizedQuery("UPDATE AssetTextAttrs SET ataValue = ? WHERE ataId = " + attrId + ";", parameters);

                    ret = db.executeParameterizedNonQuery(sql, parameters);
                }
                else
                {
                    parameters = new object[4];
                    attrId = getNext(db, "AssetTextAttrs", "ataId");
                    parameters[0] = db.CreateDataParameter("ataId", attrId);
                    parameters[1] = db.CreateDataParameter("ataAsset", asset);
                    parameters[2] = db.CreateDataParameter("ataKey", key);
                    parameters[3] = db.CreateDataParameter("ataValue", value);
                    sql = db.sqlParameterizedQuery("INSERT INTO AssetTextAttrs VALUES( ?, ?, ?, ? );", parameters);

                    ret = db.executeParameterizedNonQuery(sql, parameters);
                }
            }

            return ret;
        }

        /// <summary>
        /// Insert-or-update of the boolean attribute, stored as 1 or 0.
        /// </summary>
        private static bool setAssetBoolAttribute(Database db, int asset, int key, bool value)
        {
            bool ret;
            long attrId = db.getIntValue("SELECT abaId FROM AssetBooleanAttrs WHERE abaKey = " + key
                                        + " AND abaAsset = " + asset + ";");
            string sql;

            if (-1 == attrId)
            {
                attrId = getNext(db, "AssetBooleanAttrs", "abaId");
                sql = "INSERT INTO AssetBooleanAttrs VALUES ( " + attrId + ", " + asset + ", " + key + ", " + (value ? 1 : 0) + " );";
            }
            else
            {
                sql = "UPDATE AssetBooleanAttrs SET abaValue = " + (value ? 1 : 0) + " WHERE abaId = " + attrId + ";";
            }

            ret = db.executeNonQuery(sql);
            return ret;
        }

        /// <summary>
        /// Insert-or-update of the float attribute row for this asset and key.
        /// </summary>
        private static bool setAssetFloatAttribute(Database db, int asset, int key, double value)
        {
            bool ret;
            long attrId = db.getIntValue("SELECT afaId FROM AssetFloatAttrs WHERE afaKey = " + key
                                        + " AND afaAsset = " + asset + ";");
            string sql;

            if (-1 == attrId)
            {
                attrId = getNext(db, "AssetFloatAttrs", "afaId");
                // The double is formatted with the invariant culture, so the text is always a
                // plain SQL number.
                sql = "INSERT INTO AssetFloatAttrs VALUES ( " + attrId + ", " + asset + ", " + key + ", " + value.ToString(System.Globalization.CultureInfo.InvariantCulture) + " );";
            }
            else
            {
                sql = "UPDATE AssetFloatAttrs SET afaValue = " + value.ToString(System.Globalization.CultureInfo.InvariantCulture) + " WHERE afaId = " + attrId + ";";
            }

            ret = db.executeNonQuery(sql);
            return ret;
        }

        /// <summary>
        /// Maps an asset Guid to its integer aId; a null db gives -1, the same value callers treat
        /// as no Assets row.
        /// </summary>
        internal long getAssetId(Database db, Guid Id)
        {
            if (null != db)
            {
                long i = db.getIntValue("SELECT aId FROM Assets WHERE aAsset = " + db.sqlGuid(Id) + ";");

                return i;
            }

            return -1;
        }

        /// <summary>
        /// Reads the stored aType and casts it to EnumAssetType; a null db gives Invalid.
        /// </summary>
        internal EnumAssetType getAssetType(Database db, Guid Id)
        {
            if (null != db)
            {
                long i = db.getIntValue("SELECT aType FROM Assets WHERE aAsset = " + db.sqlGuid(Id) + ";");
                return ((EnumAssetType)i);
            }

            return EnumAssetType.Invalid;
        }

        /// <summary>
        /// Removes an asset's graph arcs before deletion, by type. Images, project references,
        /// projects, guide lines and tray items lose every arc pointing at them. Art and project
        /// containers are refused with DescendantsExist while any arc leaves them, for example a
        /// category with three children; otherwise their incoming arcs are deleted. Shape, headline
        /// and palette groups, and every type not listed, return Success with nothing removed.
        /// </summary>
        internal ErrorCode RemoveAllLinksForAsset(Database db, int assetId, EnumAssetType eat)
        {
            ErrorCode status = ErrorCode.Success;

            switch (eat)
            {
                case EnumAssetType.RasterImage:
                case EnumAssetType.VectorImage:
                case EnumAssetType.ProjectReference:
                case EnumAssetType.Project:
                case EnumAssetType.GuideLine:
                case EnumAssetType.UserTrayItem:
                {
                    // delete from graph
                    bool ok = db.executeNonQuery("DELETE FROM GraphArc WHERE gaTo = " + assetId + ";");
                    if (!ok)
                        status = ErrorCode.DBNonQueryFailed;
                }
                break;
                case EnumAssetType.ArtCollection:
                case EnumAssetType.ArtCategory:
                case EnumAssetType.ArtSubCategory:
                case EnumAssetType.ProjectCollection:
                case EnumAssetType.ProjectCategory:
                case EnumAssetType.ProjectSubCategory:
                case EnumAssetType.ArtSuperCollection:
                case EnumAssetType.ProjectSuperCollection:
                {
                    // refuse while descendants exist, otherwise delete from graph
                    long cRef = db.getIntValue("SELECT Count(*) FROM GraphArc WHERE gaFrom = " + assetId + ";");

                    if (1 <= cRef)
                    {
                        status = ErrorCode.DescendantsExist;
                        break;
                    }

                    bool ok = db.executeNonQuery("DELETE FROM GraphArc WHERE gaTo = " + assetId + ";");
                    if (!ok)
                        status = ErrorCode.DBNonQueryFailed;
                }
                break;
                case EnumAssetType.ShapeCollection:
                case EnumAssetType.ShapeCategory:
                case EnumAssetType.ShapeSubCategory:
                case EnumAssetType.HeadlinesCollection:
                case EnumAssetType.HeadlinesCategory:
                case EnumAssetType.HeadlinesSubCategory:
                case EnumAssetType.SolidColorPalette:
                    break;
            }

            return status;
        }

        /// <summary>
        /// Removes search tag links ahead of deletion. For raster and vector images and project
        /// references the user tag links are removed while system ones stay, and the other listed
        /// types need nothing here. Any unlisted type returns ActionNotSupportedForType, which
        /// makes DeleteAsset stop before any asset row is touched.
        /// </summary>
        internal ErrorCode DeleteMetadata(Database db, int Id, EnumAssetType eat)
        {
            ErrorCode Status = ErrorCode.Success;

            switch (eat)
            {
                case EnumAssetType.RasterImage:
                case EnumAssetType.VectorImage:
                case EnumAssetType.ProjectReference:
                {
                    // Capture all links
                    List<int> links = db.getIntValues("SELECT atTag FROM AssetTags WHERE atAsset = " + Id + ";");

                    // Passes false so only non-system tags are unlinked.
                    RemoveSearchTerms(Id, db, false, ref links);
                }
                break;
                case EnumAssetType.TextHeadline:
                case EnumAssetType.Shape:
                case EnumAssetType.GuideLine:
                case EnumAssetType.Guide:
                case EnumAssetType.Paperstock:
                case EnumAssetType.ArtCollection:
                case EnumAssetType.ArtCategory:
                case EnumAssetType.ArtSubCategory:
                case EnumAssetType.ProjectCollection:
                case EnumAssetType.ProjectCategory:
                case EnumAssetType.ProjectSubCategory:
                case EnumAssetType.ArtSuperCollection:
                case EnumAssetType.ProjectSuperCollection:
                case EnumAssetType.UserProfile:
                case EnumAssetType.UserTrayItem:
                case EnumAssetType.PrintAlignment:
                    break;
                default:
                    Status = ErrorCode.ActionNotSupportedForType;
                    break;
            }

            return Status;
        }

        /// <summary>
        /// Delete order is links, then tag metadata, then the asset rows, then extended attributes.
        /// A failed unlink stops the delete before any row is removed. A failed later step stops
        /// the delete and its status is returned.
        /// </summary>
        internal ErrorCode DeleteAsset(Database db, Guid Id)
        {
            ErrorCode status = ErrorCode.Success;

            //### get asset type
            EnumAssetType eat = SearchService.getAssetType(db, Id);
            // An unknown asset type ends the delete before anything is changed.
            if (EnumAssetType.Invalid == eat)
            {
                status = ErrorCode.ActionNotSupportedForType;
                return status;
            }

            //### need the asset id in the metadata calls
            long assetId = getAssetId(db, Id);

            //### remove all links to current asset
            status = RemoveAllLinksForAsset(db, (int)assetId, eat);
            // These steps do not share one transaction; only the row delete inside the private
            // DeleteAsset opens one.
            if (ErrorCode.Success != status)
                return status;

            status = DeleteMetadata(db, (int)assetId, eat);
            if (ErrorCode.Success != status)
                return status;

            // The three-argument overload checks the type list again and runs the row delete.
            status = DeleteAsset(db, Id, eat);
            if (ErrorCode.Success != status)
                return status;

            //### remove all extended attributes for this item
            status = DeleteExtendedAttributes(Id);

            return status;
        }

        /// <summary>
        /// Accepts only the listed types and maps the row delete's bool to Success or
        /// DBNonQueryFailed; other types get ActionNotSupportedForType.
        /// </summary>
        internal ErrorCode DeleteAsset(Database db, Guid Id, EnumAssetType eat)
        {
            ErrorCode status = ErrorCode.Success;

            switch (eat)
            {
                case EnumAssetType.RasterImage:
                case EnumAssetType.VectorImage:
                case EnumAssetType.Shape:
                case EnumAssetType.ProjectReference:
                case EnumAssetType.GuideLine:
                case EnumAssetType.Guide:
                case EnumAssetType.Paperstock:
                case EnumAssetType.ArtCollection:
                case EnumAssetType.ArtCategory:
                case EnumAssetType.ArtSubCategory:
                case EnumAssetType.ProjectCollection:
                case EnumAssetType.ProjectCategory:
                case EnumAssetType.ProjectSubCategory:
                case EnumAssetType.ArtSuperCollection:
                case EnumAssetType.ProjectSuperCollection:
                case EnumAssetType.UserProfile:
                case EnumAssetType.UserTrayItem:
                case EnumAssetType.PrintAlignment:
                    {
                        // The argument order db, eat, Id selects the private bool overload;
                        // passing db, Id, eat would call this method again instead.
                        bool ok = this.DeleteAsset(db, eat, Id);
                        if (ok)
                            status = ErrorCode.Success;
                        else
                            status = ErrorCode.DBNonQueryFailed;
                    }
                    break;
                default:
                    {
                        status = ErrorCode.ActionNotSupportedForType;
                    }
                    break;
            }

            return status;
        }

        /// <summary>
        /// Deletes an asset's rows in one transaction: its content blob and render rows, every
        /// typed attribute row, its image and project attribute rows, and finally the Assets row. A
        /// null db returns false, and an asset with no Assets row returns true as there is nothing
        /// to remove. The result comes from the blob and render deletes, the later replacing the
        /// earlier, or is false after an exception.
        /// </summary>
        private bool DeleteAsset(Database db, EnumAssetType eat, Guid Id)
        {
            bool ret = true;

            // prevent defects & issues
            if (null == db)
                return false;

            //### need the int id to query metadata
            long assetId = getAssetId(db, Id);

            if (-1 == assetId)
                return (ret);

            try
            {
                db.BeginTransaction();
                string sql;
                long blob;

                sql = "SELECT aBlobs FROM Assets WHERE aId = " + assetId + ";";
                blob = db.getIntValue(sql);

                // A NULL aBlobs yields -1, so no Blobs row is deleted.
                if (-1 != blob)
                {
                    // found blob link - delete blob from Blobs table
                    ret = DeleteBlobData(db, blob);
                }

                // now for the thumbnail
                sql = "SELECT aRenders FROM Assets WHERE aAsset = " + db.sqlGuid(Id) + ";";
                // The render link is read by asset Guid, which identifies the same Assets row as
                // assetId.
                long thumb = db.getIntValue(sql);
                if (-1 != thumb)
                {
                    ret = DeleteThumbnailData(db, thumb);
                }

                //################# METADATA ######################
                //### these maintain direct dependency on aId, so must be removed first
                db.executeNonQuery("DELETE FROM AssetBooleanAttrs WHERE abaAsset = " + assetId + ";");
                db.executeNonQuery("DELETE FROM AssetFloatAttrs WHERE afaAsset = " + assetId + ";");
                db.executeNonQuery("DELETE FROM AssetIntegerAttrs WHERE aiaAsset = " + assetId + ";");
                db.executeNonQuery("DELETE FROM AssetTextAttrs WHERE ataAsset = " + assetId + ";");
                db.executeNonQuery("DELETE FROM AssetObjectAttrs WHERE aoaAsset = " + assetId + ";");

                // These rows also hang off the integer aId, so they go before the Assets row
                // itself.
                DeleteImageData(db, (int)assetId);
                DeleteProjectData(db, (int)assetId);

                //################# ASSET ##########################
                DeleteAssetData(db, (int)assetId);

            }
            catch (Exception e)
            {
                DataModelSupport.SLogErrorLine(this, e.ToString());
                ret = false;
            }
            finally
            {
                db.EndTransaction();
            }

            return (ret);
        }

        /// <summary>
        /// Removes the asset's ImageAttributes row by integer id.
        /// </summary>
        private bool DeleteImageData(Database db, int assetId)
        {
            bool ret = db.executeNonQuery("DELETE FROM ImageAttributes WHERE iaAsset = " + assetId + ";");
            return ret;
        }

        /// <summary>
        /// Removes the asset's ProjectAttributes row by integer id.
        /// </summary>
        private bool DeleteProjectData(Database db, int assetId)
        {
            bool ret = db.executeNonQuery("DELETE FROM ProjectAttributes WHERE paAsset = " + assetId + ";");
            return ret;
        }

        /// <summary>
        /// Removes one text attribute by asset and key, leaving the asset's other text attributes
        /// in place.
        /// </summary>
        private bool deleteAssetTextAttribute(Database db, int assetId, int key)
        {
            bool ret = db.executeNonQuery("DELETE FROM AssetTextAttrs WHERE ataAsset = " + assetId + " AND ataKey = " + key + ";");
            return ret;
        }

        /// <summary>
        /// Removes one object attribute by asset and key.
        /// </summary>
        private bool deleteAssetObjectAttribute(Database db, int assetId, int key)
        {
            bool ret = db.executeNonQuery("DELETE FROM AssetObjectAttrs WHERE aoaAsset = " + assetId + " AND aoaKey = " + key + ";");
            return ret;
        }

        /// <summary>
        /// Removes one boolean attribute by asset and key.
        /// </summary>
        private bool deleteAssetBoolAttribute(Database db, int assetId, int key)
        {
            bool ret = db.executeNonQuery("DELETE FROM AssetBooleanAttrs WHERE abaAsset = " + assetId + " AND abaKey = " + key + ";");
            return ret;
        }

        /// <summary>
        /// Deletes the Assets row. The row delete calls it last, after every row that refers to its
        /// aId.
        /// </summary>
        private bool DeleteAssetData(Database db, int id)
        {
            bool status = db.executeNonQuery("DELETE FROM Assets WHERE aId = " + id + ";");
            return (status);
        }

        /// <summary>
        /// Deletes one content row from Blobs by its bId.
        /// </summary>
        private bool DeleteBlobData(Database db, long blob)
        {
            bool status = db.executeNonQuery("DELETE FROM Blobs WHERE bId = " + blob + ";");
            return (status);
        }

        /// <summary>
        /// Deletes one render row from RenderedBlobs by its rbId.
        /// </summary>
        private bool DeleteThumbnailData(Database db, long thumb)
        {
            bool status = db.executeNonQuery("DELETE FROM RenderedBlobs WHERE rbId = " + thumb + ";");
            return (status);
        }

        /// <summary>
        /// Replaces the asset's user search tags and marks it a favourite when Meta.Favorite is set; an
        /// update without it keeps the flag (SetFavorite clears it). System tags are kept,
        /// because RemoveSearchTerms filters on tSystem.
        /// </summary>
        internal ErrorCode WriteMetadata(Database db, Guid asset, Metadata Meta, bool Overwrite)
        {
            // A null db is reported as DBNotLoaded before any transaction starts.
            if (null == db)
                return ErrorCode.DBNotLoaded;

            ErrorCode Status = ErrorCode.Success;

            try
            {
                db.BeginTransaction();

                // SetFavorite writes through DbFactory.UserData, not through the db argument.
                if (Meta.Favorite)
                    SetFavorite(asset, true);

                long Id = getAssetId(db, asset);

                // The asset's current tag links are captured first. RemoveSearchTerms takes the
                // user tags out of this list as it unlinks them, leaving the system links, and
                // _WriteWords then skips tags still listed. Example: links 3, 8 and 12, where 8
                // and 12 are user tags, leave 3, and a new tag list naming tag 12 links it again.
                List<int> links = db.getIntValues("SELECT atTag FROM AssetTags WHERE atAsset = " + Id + ";");

                if (-1 != Id)
                {
                    //### only clear links if some exist
                    if ((null != links) && (0 < links.Count))
                        Status = RemoveSearchTerms((int)Id, db, false, ref links);
                }

                // With no tags in Meta nothing is written, so the call just clears the asset's
                // user tags; otherwise Status becomes the result of _WriteWords.
                if ((null != Meta.Tags) && (0 < Meta.Tags.Count))
                    Status = _WriteWords(db, links, (int)Id, false, Meta.Tags);
            }
            catch (Exception e)
            {
                DataModelSupport.SLogErrorLine(this, e.ToString());
                Status = ErrorCode.DBNonQueryFailed;
            }
            finally
            {
                db.EndTransaction();
            }

            return (Status);
        }

        /// <summary>
        /// Unlinks tags of one kind from an asset, with bSystem picking system or user tags. It
        /// asks which linked tag ids are of that kind, takes them out of links and deletes their
        /// AssetTags rows. An empty or null list returns Success without querying.
        /// </summary>
        internal ErrorCode RemoveSearchTerms(int asset, Database db, bool bSystem, ref List<int> links)
        {
            ErrorCode Status = ErrorCode.Success;

            //### remove links from existing links list
            if ((null != links) && (0 < links.Count))
            {
                string tagIdList = _StringListFromInts(links);

                List<int> found = db.getIntValues("SELECT tId FROM Tags WHERE tSystem = " + (bSystem ? 1 : 0) + " AND tId IN ( " + tagIdList + " );");
                if ((null != found) && (0 < found.Count))
                {
                    foreach (int tagId in found)
                    {
                        links.Remove(tagId);
                    }

                    tagIdList = _StringListFromInts(found);

                    bool ok = db.executeNonQuery("DELETE FROM AssetTags WHERE atAsset = " + asset + " AND atTag IN ( " + tagIdList + " );");
                    if (!ok)
                        Status = ErrorCode.DBNonQueryFailed;
                }
            }

            return Status;
        }

        /// <summary>
        /// Joins ints with a comma and a space, as in 3, 8, 12. An empty list gives an empty
        /// string, so callers check the count before building an IN clause.
        /// </summary>
        private string _StringListFromInts(List<int> links)
        {
            StringBuilder sb = new StringBuilder();
            bool first = true;
            long x;

            foreach (int i in links)
            {
                x = i;
                if (first)
                    first = false;
                else
                    sb.Append(", ");
                sb.Append(x);
            }

            return sb.ToString();
        }

        /// <summary>
        /// Joins Guids as sqlGuid literals separated by a comma and a space, for use in an IN
        /// clause.
        /// </summary>
        private string _StringListFromGuids(Database db, List<Guid> links)
        {
            StringBuilder sb = new StringBuilder();
            bool first = true;
            string s;

            foreach (Guid i in links)
            {
                if (first)
                    first = false;
                else
                    sb.Append(", ");
                s = db.sqlGuid(i);
                sb.Append(s);
            }

            return sb.ToString();
        }

        /// <summary>
        /// Computes the tag id of each word, upper-cased; null words are skipped, so the result can
        /// be shorter than words.
        /// </summary>
        private List<Guid> _getTagIds(bool bSystem, List<string> words)
        {
            List<Guid> ret = new List<Guid>();
            Guid t;

            foreach (string r in words)
            {
                if (null != r)
                {
                    t = computeTagId(bSystem, r.ToUpper());
                    ret.Add(t);
                }
            }

            return ret;
        }

        /// <summary>
        /// Ensures every word has a tag row and a link to the asset. Tags are found by upper-cased
        /// text whatever their system flag, and a word without one gets a new tId and a Tags row
        /// marked with bSystem. Once a tag insert or link fails, Status stays failed for the rest
        /// of the list: tags are still created but no further links are made.
        /// </summary>
        private ErrorCode _WriteWords(Database db, List<int> links, int asset, bool bSystem, List<string> words)
        {
            ErrorCode Status = ErrorCode.Success;

            //### if no words then short circuit
            if (null == words)
                return Status;

            string sepQuote;
            string sUpper;
            int gTag;
            bool ok;

            foreach (string t in words)
            {
                // Quotes are doubled before the lookup literal is built; for example it's becomes
                // IT''S inside the quotes. That matches the upper-cased text _WriteTag stores
                // through parameters.
                sepQuote = t.Replace("'", "''");
                sUpper = sepQuote.ToUpper();

                // tag exists, yes?
                gTag = db.getIntValue("SELECT tId FROM Tags WHERE tText = '" + sUpper + "';");
                // -1 means no Tags row has that text yet.
                if (-1 == gTag)
                {
                    // write tag
                    gTag = getNext(db, "Tags", "tId");
                    ok = _WriteTag(db, gTag, t, bSystem);
                    if (!ok)
                        Status = ErrorCode.DBNonQueryFailed;
                }

                // ensure tag is linked to asset
                if ((ErrorCode.Success == Status) && !links.Contains(gTag))
                {
                    // The new link is added to links so a word repeated in the same list, in any
                    // letter case, is linked only once.
                    Status = LinkAssetTag(db, asset, gTag);
                    if (ErrorCode.Success == Status)
                        links.Add(gTag);
                }
            }

            return Status;
        }

        /// <summary>
        /// True when looking up gId in Tags returns the same Guid.
        /// </summary>
        private bool _tagExists(Database db, Guid gId)
        {
            Guid hasId = db.getGuidValue("SELECT tId FROM Tags WHERE tId = " + db.sqlGuid(gId) + ";");
            return (hasId == gId);
        }

        /// <summary>
        /// Inserts a tag row with its upper-cased text for matching and the text as given for
        /// display, flagged system or user by bSystem.
        /// </summary>
        private bool _WriteTag(Database db, int gId, string tag, bool bSystem)
        {
            string sUpper = tag.ToUpper();

            object[] parameters;
            parameters = new object[4];
            parameters[0] = db.CreateDataParameter("tId", gId);
            parameters[1] = db.CreateDataParameter("tSystem", bSystem);
            parameters[2] = db.CreateDataParameter("tText", sUpper);
            parameters[3] = db.CreateDataParameter("tFriendly", tag);
            string s = "INSERT INTO Tags VALUES ( ?, ?, ?, ? );";
            s = db.sqlParameterizedQuery(s, parameters);

            bool ret = db.executeParameterizedNonQuery(s, parameters);
            return ret;
        }

        /// <summary>
        /// Derives a tag Guid from its text by putting a leading marker character before the
        /// characters: U+0001 for system tags, U+0000 otherwise. The array is UTF-16 encoded, MD5
        /// hashed and parsed as a Guid, so the same text yields different ids for system and user
        /// tags. Example: SUN becomes four characters, eight bytes, hashed to 16 bytes. Letter case
        /// changes the id, so callers pass upper-cased text, as _getTagIds does.
        /// </summary>
        internal static Guid computeTagId(bool bSystem, string sUpper)
        {
            UnicodeEncoding u = new UnicodeEncoding();

            char[] chars = sUpper.ToCharArray();
            char[] sys = new char[sUpper.Length + 1];

            sys[0] = (bSystem ? '\u0001' : '\0');
            chars.CopyTo(sys, 1);

            byte[] b = u.GetBytes(sys);

            //### hash the encoded string
            string hash = Database.ComputeMD5(b);

            //### the product of 16 bytes (octets) from MD5 is a 32 hex digit character representation of binary
            Guid gId = new Guid(hash);

            return gId;
        }

        /// <summary>
        /// Inserts one AssetTags row linking the asset to the tag under a new atId; the values
        /// follow table order atId, atAsset, atTag.
        /// </summary>
        private ErrorCode LinkAssetTag(Database db, int asset, int gTag)
        {
            long aId = getNext(db, "AssetTags", "atId");

            object[] parameters;
            parameters = new object[3];
            parameters[0] = db.CreateDataParameter("atId", aId);
            parameters[1] = db.CreateDataParameter("atAsset", asset);
            parameters[2] = db.CreateDataParameter("atTag", gTag);

            string s = "INSERT INTO AssetTags VALUES( ?, ?, ? );";
            s = db.sqlParameterizedQuery(s, parameters);

            bool ok = db.executeParameterizedNonQuery(s, parameters);

            if (ok)
                return ErrorCode.Success;

            return ErrorCode.DBNonQueryFailed;
        }

        /// <summary>
        /// Removes the graph arc from Parent to Child, and an absent arc counts as success. The arc
        /// is deleted only when the parent and child types form a valid pair; otherwise nothing
        /// changes and false is returned. When the deleted arc was the last one in its graph, the
        /// graph's GraphRoot row is deleted too.
        /// </summary>
        internal bool UnlinkAsset(Database db, Guid Parent, Guid Child, EnumAssetType enumAssetType)
        {
            bool status = false;

            long gTo = getAssetId(db, Child);
            long gFrom = getAssetId(db, Parent);

            long gArc = db.getIntValue("SELECT gaId FROM GraphArc WHERE gaFrom = " + gFrom + " AND gaTo = " + gTo + ";");

            if (-1 == gArc)
                return (true);

            // The arc's graph id is read before the arc is removed, for the last-arc check below.
            long gRootOrg = db.getIntValue("SELECT gaGraph FROM GraphArc WHERE gaId = " + gArc + ";");

            try
            {
                db.BeginTransaction();

                EnumAssetType from = SearchService.getAssetType(db, Parent);
                EnumGraphType root = EnumGraphType.Invalid;
                // Only the validity result is used here; the graph type filled into root is not
                // needed for removal.
                bool ok = validFromToMappingByAssetTypes(from, enumAssetType, ref root);

                if (ok)
                {
                    // remove arc
                    status = db.executeNonQuery("DELETE FROM GraphArc WHERE gaId = " + gArc + ";");

                    //### is this the last link among this base?
                    string sql = "SELECT gaId FROM GraphArc WHERE gaGraph = " + gRootOrg + ";";
                    // One row is enough to know whether any arc is left in that graph.
                    sql = db.sqlAddLimit(sql, 1);

                    long testId = db.getIntValue(sql);

                    if (-1 == testId)
                    {
                        bool ok2 = db.executeNonQuery("DELETE FROM GraphRoot WHERE grId = " + gRootOrg + ";");
                        status = (status && ok2);
                    }
                }
            }
            catch (Exception e)
            {
                DataModelSupport.SLogErrorLine(this, e.ToString());
                status = false;
            }
            finally
            {
                db.EndTransaction();
            }

            return (status);
        }

        /// <summary>
        /// Links without naming a root; the graph is then found from the parent's existing arcs.
        /// </summary>
        internal ErrorCode LinkAsset(Database db, Guid Parent, Guid Child, EnumAssetType enumAssetType)
        {
            return LinkAsset(db, Guid.Empty, Parent, Child, enumAssetType);
        }

        /// <summary>
        /// Adds a graph arc from Parent to Child, returning Success at once when the arc already
        /// exists. Otherwise, inside a transaction, it checks that the types form a valid pair,
        /// finds the graph to use, appends the child after the parent's other children and inserts
        /// the arc. Status starts as DescendantsExist but every path replaces it: Success,
        /// NoDefinedLinkToMakeAssets for an invalid pair or a failed insert, or DBNonQueryFailed
        /// after an exception.
        /// </summary>
        internal ErrorCode LinkAsset(Database db, Guid root, Guid Parent, Guid Child, EnumAssetType enumAssetType)
        {
            ErrorCode Status = ErrorCode.DescendantsExist;

            long gTo = getAssetId(db, Child);
            long gFrom = getAssetId(db, Parent);
            long rootAssetId;
            long existingArcId;

            // With a root, the existing-arc test is limited to the root's graph, and an unknown
            // root asset or graph just means there is no arc yet. Without a root, an arc between
            // the pair in any graph counts.
            if (Guid.Empty != root)
            {
                rootAssetId = getAssetId(db, root);
                if (-1 != rootAssetId)
                {
                    long rootGraphId = db.getIntValue("SELECT grId FROM GraphRoot WHERE grAsset = " + rootAssetId + ";");
                    if (-1 != rootGraphId)
                    {
                        existingArcId = db.getIntValue("SELECT gaId FROM GraphArc WHERE gaFrom = " + gFrom + " AND gaTo = " + gTo + " AND gaGraph = " + rootGraphId + ";");
                    }
                    else
                    {
                        existingArcId = -1;
                    }
                }
                else
                {
                    existingArcId = -1;
                }
            }
            else
            {
                rootAssetId = -1;
                existingArcId = db.getIntValue("SELECT gaId FROM GraphArc WHERE gaFrom = " + gFrom + " AND gaTo = " + gTo + ";");
            }

            //### has this link already been made
            if (-1 != existingArcId)
            {
                //### we've been asked to link up (same) assets, just return success
                Status = ErrorCode.Success;
                // Linking the same pair again is treated as done and adds no second arc.
                return (Status);
            }

            try
            {
                db.BeginTransaction();

                EnumAssetType from = SearchService.getAssetType(db, Parent);
                EnumGraphType root2 = EnumGraphType.Invalid;
                // Besides validating the pair, this fills root2 with the graph type for parent
                // types that head a graph; for the others root2 stays Invalid.
                bool ok = validFromToMappingByAssetTypes(from, enumAssetType, ref root2);

                if (ok)
                {
                    // The arc key is allocated before the graph is resolved and is used in the
                    // final insert.
                    long gArc = getNext(db, "GraphArc", "gaId");
                    long gRoot;

                    //### use the root asset's graph, if any.
                    if (-1 != rootAssetId)
                    {
                        // With a root, the arc goes into the root asset's own graph. When that
                        // asset has no GraphRoot the value is -1, and the parent's own root is
                        // tried below.
                        gRoot = db.getIntValue("SELECT grId FROM GraphRoot WHERE grAsset = " + rootAssetId + ";");
                    }
                    else
                    {
                        EnumAssetType parentType = from;
                        string findRoot;

                        // For parents that head a graph, the graph comes from an arc already
                        // leaving the parent whose root has the matching graph type, and guides
                        // use the Guide graph type. Any other parent sits inside a graph, so the
                        // graph of the arc pointing at the parent is used.
                        switch (parentType)
                        {
                            case EnumAssetType.ArtSuperCollection:
                                {
                                    findRoot = "SELECT gaGraph FROM GraphArc WHERE gaFrom = " + gFrom + " AND gaGraph IN (SELECT grId FROM GraphRoot WHERE grType = " + ((int)root2) + " );";
                                }
                                break;
                            case EnumAssetType.Guide:
                                {
                                    findRoot = "SELECT gaGraph FROM GraphArc WHERE gaFrom = " + gFrom + " AND gaGraph IN (SELECT grId FROM GraphRoot WHERE grType = " + ((int)EnumGraphType.Guide) + " );";
                                }
                                break;
                            case EnumAssetType.ProjectClassification:
                                {
                                    findRoot = "SELECT gaGraph FROM GraphArc WHERE gaFrom = " + gFrom + " AND gaGraph IN (SELECT grId FROM GraphRoot WHERE grType = " + ((int)root2) + " );";
                                }
                                break;
                            case EnumAssetType.ArtCollection:
                            case EnumAssetType.ProjectCollection:
                            case EnumAssetType.ShapeCollection:
                            case EnumAssetType.HeadlinesCollection:
                            case EnumAssetType.ProjectSuperCollection:
                            case EnumAssetType.ProjectSetCollection:
                            case EnumAssetType.TemplateGroupCollection:
                            case EnumAssetType.UserTray:
                            case EnumAssetType.ProjectClassificationCollection:
                            case EnumAssetType.SolidColorPaletteCollection:
                            case EnumAssetType.ImageSku:
                            case EnumAssetType.ProjectSku:
                                {
                                    findRoot = "SELECT gaGraph FROM GraphArc WHERE gaFrom = " + gFrom + " AND gaGraph IN (SELECT grId FROM GraphRoot WHERE grType = " + ((int)root2) + " );";
                                }
                                break;
                            default:
                                {
                                    //### otherwise, it is a first level link
                                    findRoot = "SELECT gaGraph FROM GraphArc WHERE gaTo = " + gFrom + ";";
                                }
                                break;
                        }

                        gRoot = db.getIntValue(findRoot);
                    }

                    //### determine the children's sequence number relative to its parent
                    long gSeq;

                    // The child is placed after its siblings: the highest gaSeq among the parent's
                    // arcs in that graph, ordered so the largest comes first, plus one. Example:
                    // siblings at 1, 2 and 3 give 4, while a first child, or no graph yet, gives
                    // 1.
                    if (-1 != gRoot)
                    {
                        gSeq = db.getIntValue("SELECT gaSeq FROM GraphArc WHERE gaGraph = " + gRoot + " AND gaFrom = " + gFrom + " ORDER BY gaSeq DESC;");
                        if (-1 == gSeq)
                            gSeq = 1;
                        else
                            gSeq++;
                    }
                    else
                    {
                        gSeq = 1;
                    }

                    //### original root not found use asset as root
                    if (-1 == gRoot)
                    {
                        // When no graph was found, the GraphRoot owned by the parent is reused.
                        // Failing that a new grId is allocated, and a GraphRoot row is inserted
                        // only when the graph type is known.
                        gRoot = db.getIntValue("SELECT grId FROM GraphRoot WHERE grAsset = " + gFrom + ";");

                        if (-1 == gRoot)
                        {
                            gRoot = getNext(db, "GraphRoot", "grId");

                            //### link asset to root
                            if (EnumGraphType.Invalid != root2)
                                db.executeNonQuery("INSERT INTO GraphRoot VALUES ( " + gRoot + ", " + (int)root2 + ", " + gFrom + " );");
                        }
                    }

                    // add graph arc
                    ok = db.executeNonQuery("INSERT INTO GraphArc VALUES ( " + gArc + ", " + gRoot + ", " + gFrom + ", " + gSeq + ", " + gTo + " );");
                    // The arc values follow table order: gaId, gaGraph, gaFrom, gaSeq, gaTo. A
                    // failed insert is reported as NoDefinedLinkToMakeAssets.
                    if (ok)
                    {
                        Status = ErrorCode.Success;
                    }
                    else
                    {
                        Status = ErrorCode.NoDefinedLinkToMakeAssets;
                    }
                }
                else
                {
                    Status = ErrorCode.NoDefinedLinkToMakeAssets;
                }
            }
            catch (Exception e)
            {
                DataModelSupport.SLogErrorLine(this, e.ToString());
                Status = ErrorCode.DBNonQueryFailed;
            }
            finally
            {
                db.EndTransaction();
            }

            return (Status);
        }

        /// <summary>
        /// Defines which parent type may link to which child type and returns true only for those
        /// pairs. Parent types that head a graph set egt to their graph type even when the child
        /// type is not allowed, while inner parents such as categories, lists and groups leave egt
        /// unchanged. Example: ArtSuperCollection to ArtCategory is allowed and sets egt,
        /// ArtCategory to ArtSubCategory is allowed without touching egt, and ArtCategory to
        /// RasterImage is refused.
        /// </summary>
        private static bool validFromToMappingByAssetTypes(EnumAssetType eatFrom, EnumAssetType eatTo, ref EnumGraphType egt)
        {
            bool ok = false;

            switch (eatFrom)
            {
                case EnumAssetType.ArtSuperCollection:
                    {
                        egt = EnumGraphType.ArtSuperCollection;
                        if (eatTo == EnumAssetType.ArtCategory)
                            ok = true;
                    }
                    break;
                case EnumAssetType.ArtCollection:
                    {
                        egt = EnumGraphType.ArtCollection;
                        if (eatTo == EnumAssetType.ArtCategory)
                            ok = true;
                    }
                    break;
                case EnumAssetType.ArtCategory:
                    {
                        if (eatTo == EnumAssetType.ArtSubCategory)
                            ok = true;
                    }
                    break;
                // Images hang only from subcategories, as vector or raster images.
                case EnumAssetType.ArtSubCategory:
                    {
                        if (eatTo == EnumAssetType.VectorImage)
                            ok = true;
                        else if (eatTo == EnumAssetType.RasterImage)
                            ok = true;
                    }
                    break;

                case EnumAssetType.ProjectSuperCollection:
                    {
                        egt = EnumGraphType.ProjectSuperCollection;
                        if (eatTo == EnumAssetType.ProjectCategory)
                            ok = true;
                    }
                    break;
                case EnumAssetType.ProjectCollection:
                    {
                        egt = EnumGraphType.ProjectCollection;
                        if (eatTo == EnumAssetType.ProjectCategory)
                            ok = true;
                    }
                    break;
                case EnumAssetType.ProjectCategory:
                    {
                        if (eatTo == EnumAssetType.ProjectSubCategory)
                            ok = true;
                    }
                    break;
                case EnumAssetType.ProjectSubCategory:
                    {
                        if (eatTo == EnumAssetType.ProjectReference)
                            ok = true;
                        else if (eatTo == EnumAssetType.Project)
                            ok = true;
                    }
                    break;

                case EnumAssetType.ProjectSetCollection:
                    {
                        egt = EnumGraphType.ProjectSetCollection;
                        if (eatTo == EnumAssetType.ProjectSet)
                            ok = true;
                    }
                    break;
                case EnumAssetType.ProjectSet:
                    {
                        if (eatTo == EnumAssetType.ProjectSetItem)
                            ok = true;
                    }
                    break;

                case EnumAssetType.TemplateGroupCollection:
                    {
                        egt = EnumGraphType.TemplateGroupCollection;
                        if (eatTo == EnumAssetType.TemplateGroup)
                            ok = true;
                    }
                    break;
                case EnumAssetType.TemplateGroup:
                    {
                        if (eatTo == EnumAssetType.TemplateGroupItem)
                            ok = true;
                    }
                    break;

                case EnumAssetType.UserTray:
                    {
                        egt = EnumGraphType.UserTray;
                        if (eatTo == EnumAssetType.UserTrayItem)
                            ok = true;
                    }
                    break;

                case EnumAssetType.ProjectClassificationCollection:
                    {
                        egt = EnumGraphType.ProjectClassificationCollection;
                        if (eatTo == EnumAssetType.ProjectClassification)
                            ok = true;
                    }
                    break;

                // ProjectClassification sets its own graph type although it is itself a child of
                // ProjectClassificationCollection.
                case EnumAssetType.ProjectClassification:
                    {
                        egt = EnumGraphType.ProjectClassification;
                        if (eatTo == EnumAssetType.ProjectType)
                            ok = true;
                    }
                    break;

                // A project type may hold three kinds of list: paperstock, layout and guide.
                case EnumAssetType.ProjectType:
                    {
                        if (eatTo == EnumAssetType.PaperstockList)
                            ok = true;
                        else if (eatTo == EnumAssetType.LayoutList)
                            ok = true;
                        else if (eatTo == EnumAssetType.GuideList)
                            ok = true;
                    }
                    break;

                case EnumAssetType.PaperstockList:
                    {
                        if (eatTo == EnumAssetType.Paperstock)
                            ok = true;
                    }
                    break;

                case EnumAssetType.GuideList:
                    {
                        if (eatTo == EnumAssetType.Guide)
                            ok = true;
                    }
                    break;

                case EnumAssetType.LayoutList:
                    {
                        if (eatTo == EnumAssetType.LayoutStyle)
                            ok = true;
                    }
                    break;
                case EnumAssetType.LayoutStyle:
                    {
                        if (eatTo == EnumAssetType.FacetLayout)
                            ok = true;
                    }
                    break;

                case EnumAssetType.ShapeCollection:
                    {
                        egt = EnumGraphType.ShapeCollection;
                        if (eatTo == EnumAssetType.Shape)
                            ok = true;
                    }
                    break;
                case EnumAssetType.SolidColorPaletteCollection:
                    {
                        egt = EnumGraphType.SolidColorPaletteCollection;
                        if (eatTo == EnumAssetType.ColorPalette)
                            ok = true;
                    }
                    break;
                case EnumAssetType.HeadlinesCollection:
                    {
                        egt = EnumGraphType.HeadlinesCollection;
                        if (eatTo == EnumAssetType.TextHeadline)
                            ok = true;
                    }
                    break;

                // SKU types sit above collections: an image SKU holds art collections and a
                // project SKU holds project collections.
                case EnumAssetType.ImageSku:
                    {
                        egt = EnumGraphType.ImageSku;
                        if (eatTo == EnumAssetType.ArtCollection)
                            ok = true;
                    }
                    break;

                case EnumAssetType.ProjectSku:
                    {
                        egt = EnumGraphType.ProjectSku;
                        if (eatTo == EnumAssetType.ProjectCollection)
                            ok = true;
                    }
                    break;

                case EnumAssetType.Guide:
                    {
                        egt = EnumGraphType.Guide;
                        if (eatTo == EnumAssetType.GuideLine)
                            ok = true;
                    }
                    break;

                // These types accept no children, so they return false and leave egt as it was.
                // Types not named anywhere in the switch get the same result.
                case EnumAssetType.ProjectDescription:
                case EnumAssetType.ProjectCreation:
                case EnumAssetType.ShapeCategory:
                case EnumAssetType.ShapeSubCategory:
                case EnumAssetType.HeadlinesCategory:
                case EnumAssetType.HeadlinesSubCategory:
                case EnumAssetType.SolidColorPalette:
                case EnumAssetType.UserProfile:
                case EnumAssetType.ProjectSetItem:
                case EnumAssetType.TemplateGroupItem:
                case EnumAssetType.UserTrayItem:
                case EnumAssetType.PrintAlignment:
                    {
                        //### no children for these types
                    }
                    break;
            }

            return ok;
        }

        /// <summary>
        /// Entry point for writing an asset of a supported type. It writes the asset, then its
        /// metadata when Meta is given, then links it under Parent when Parent is not empty, each
        /// step only when the previous one succeeded. Overwrite is only passed on to WriteMetadata,
        /// and unsupported types return ActionNotSupportedForType without writing.
        /// </summary>
        internal ErrorCode PerformWrite(Database db, Guid root, Guid Parent, Asset Item, Metadata Meta, bool Overwrite)
        {
            ErrorCode Status = ErrorCode.Success;

            switch (Item.AssetType)
            {
                case EnumAssetType.RasterImage:
                case EnumAssetType.VectorImage:
                case EnumAssetType.TextHeadline:
                case EnumAssetType.Shape:
                case EnumAssetType.ProjectReference:
                case EnumAssetType.Project:
                case EnumAssetType.GuideLine:
                case EnumAssetType.Guide:
                case EnumAssetType.Paperstock:
                case EnumAssetType.ArtCollection:
                case EnumAssetType.ArtCategory:
                case EnumAssetType.ArtSubCategory:
                case EnumAssetType.ProjectCollection:
                case EnumAssetType.ProjectCategory:
                case EnumAssetType.ProjectSubCategory:
                case EnumAssetType.ArtSuperCollection:
                case EnumAssetType.ProjectSuperCollection:
                case EnumAssetType.UserProfile:
                case EnumAssetType.ProjectSet:
                case EnumAssetType.TemplateGroup:
                case EnumAssetType.ProjectSetItem:
                case EnumAssetType.TemplateGroupItem:
                case EnumAssetType.ProjectSetCollection:
                case EnumAssetType.TemplateGroupCollection:
                case EnumAssetType.UserTray:
                case EnumAssetType.UserTrayItem:
                case EnumAssetType.PrintAlignment:
                {
                    // if this is a user tray item, check whether the image reference is already in the user tray
                    // if so, skip writing
                    if (EnumAssetType.UserTrayItem == Item.AssetType)
                    {
                        UserTrayItemAsset utia = Item as UserTrayItemAsset;
                        if (null != utia)
                        {
                            Guid existingTrayItemId = SearchService.GetUserTrayItemAssetIdFromImageReference(db, utia.ImageAssetId);
                            if (Guid.Empty != existingTrayItemId)
                            {
                                // this image reference already has a UserTrayItem
                                Status = ErrorCode.Success;
                                break;
                            }
                        }
                    }

                    // write asset & metadata
                    Status = WriteAsset(db, Item);
                    if (Status == ErrorCode.Success)
                    {
                        if (null != Meta)
                            Status = WriteMetadata(db, Item.Id, Meta, Overwrite);
                    }

                    // Linking is attempted only after the asset and its metadata were written;
                    // root limits the graph as described in LinkAsset.
                    if ((Status == ErrorCode.Success) && (Guid.Empty != Parent))
                        Status = LinkAsset(db, root, Parent, Item.Id, Item.AssetType);
                }
                break;
                default:
                {
                    // report unsupported type
                    Status = ErrorCode.ActionNotSupportedForType;
                }
                break;
            }

            return (Status);
        }

        /// <summary>
        /// Renames an asset on the DbFactory.UserData database, for the listed types only. A Guid
        /// with no Assets row returns Success with nothing changed, and other types return
        /// ActionNotSupportedForType. The value is bound as a parameter.
        /// </summary>
        internal ErrorCode SetFriendlyName(Guid Id, string value)
        {
            Database db = DbFactory.UserData;

            ErrorCode Status = ErrorCode.Success;

            EnumAssetType eat = SearchService.getAssetType(db, Id);

            switch (eat)
            {
                case EnumAssetType.RasterImage:
                case EnumAssetType.VectorImage:
                case EnumAssetType.ProjectReference:
                case EnumAssetType.GlobalProductSettings:
                    {
                        long assetId = getAssetId(db, Id);
                        if (-1 != assetId)
                        {
                            object[] parameters;
                            parameters = new object[1];
                            parameters[0] = db.CreateDataParameter("aFriendly", value);
                            string sql = "UPDATE Assets SET aFriendly = ? WHERE aId = " + assetId + ";";
                            sql = db.sqlParameterizedQuery(sql, parameters);
                            bool ok = db.executeParameterizedNonQuery(sql, parameters);
                            if (!ok)
                                Status = ErrorCode.DBNonQueryFailed;
                        }
                    }
                    break;
                default:
                    {
                        Status = ErrorCode.ActionNotSupportedForType;
                    }
                    break;
            }

            return (Status);
        }

        /// <summary>
        /// Deletes every ExtendedAttrs row of the asset Guid on DbFactory.UserData and maps the
        /// statement result to Success or DBNonQueryFailed.
        /// </summary>
        internal ErrorCode DeleteExtendedAttributes(Guid Id)
        {
            Database db = DbFactory.UserData;
            bool ok = db.executeNonQuery("DELETE FROM ExtendedAttrs WHERE eaAsset = " + db.sqlGuid(Id) + ";");

            //### return success if items were removed
            if (ok)
            {
                return ErrorCode.Success;
            }
            else
            {
                return ErrorCode.DBNonQueryFailed;
            }
        }

        /// <summary>
        /// Records that Id holds a project reference unless some asset already holds it. The
        /// upper-cased value is placed between double quotes, with inner double quotes doubled, for
        /// the lookup. When no asset holds it, an attribute row is inserted for Id and Id is
        /// returned; when one does, that asset's Guid is returned with nothing written. A null db
        /// or value returns Id with nothing written.
        /// </summary>
        internal Guid SetProjectReference(Guid Id, string value)
        {
            Database db = DbFactory.UserData;

            if (null != db && null != value)
            {
                //### project reference values are stored as uppercase so that lookups match
                string sUpper = value.ToUpper();

                //### find out if an asset already holds this project reference
                Guid found = db.getGuidValue("SELECT eaAsset FROM "
                                                + " ExtendedAttrs WHERE eaKey = " + (int)EnumExtendedAttributes.AssetReferenceProjectGuid
                                                + " AND eaValue = \"" + sUpper.Replace("\"", "\"\"") + "\";");

                if (Guid.Empty == found)
                {
                    //### no entry yet, create a new one
                    long attrId = getNext(db, "ExtendedAttrs", "eaId");

                    object[] parameters;
                    parameters = new object[4];
                    parameters[0] = db.CreateDataParameter("eaId", attrId);
                    parameters[1] = db.CreateDataParameter("eaAsset", Id);
                    parameters[2] = db.CreateDataParameter("eaKey", (long)EnumExtendedAttributes.AssetReferenceProjectGuid);
                    parameters[3] = db.CreateDataParameter("eaValue", sUpper);
                    string sql = "INSERT INTO ExtendedAttrs VALUES( ?, ?, ?, ? );";
                    sql = db.sqlParameterizedQuery(sql, parameters);
                    db.executeParameterizedNonQuery(sql, parameters);
                }
                else
                {
                    //### found asset but it might not be a ProjectReferenceAsset. Return control to the caller so they can attempt validation
                    return found;
                }
            }

            return Id;
        }

        /// <summary>
        /// Sets or clears the favourite mark of an asset Guid on DbFactory.UserData. Setting
        /// inserts an attribute with the text TRUE or updates the existing row to it, and clearing
        /// deletes every favourite row of the asset. The statement result becomes Success or
        /// DBNonQueryFailed.
        /// </summary>
        internal static ErrorCode SetFavorite(Guid Id, bool value)
        {
            Database db = DbFactory.UserData;

            bool ok;

            if (value)
            {
                // make an attempt to find quickly
                string sql2 = "SELECT eaId FROM ExtendedAttrs WHERE eaAsset = " + db.sqlGuid(Id)
                                    + " AND eaKey = " + (int)EnumExtendedAttributes.Favorite + ";";
                int id = db.getIntValue(sql2);

                if (-1 == id)
                {
                    id = getNext(db, "ExtendedAttrs", "eaId");

                    ok = db.executeNonQuery("INSERT INTO ExtendedAttrs VALUES ( "
                                            + id + ", "
                                            + db.sqlGuid(Id) + ", "
                                            + (int)EnumExtendedAttributes.Favorite + ", 'TRUE' );");
                }
                else
                {
                    ok = db.executeNonQuery("UPDATE ExtendedAttrs SET eaValue = 'TRUE' WHERE eaId = " + id + " AND eaKey = " + (int)EnumExtendedAttributes.Favorite + ";");
                }
            }
            else
            {
                ok = db.executeNonQuery("DELETE FROM ExtendedAttrs WHERE eaAsset = " + db.sqlGuid(Id) + " AND eaKey = " + (int)EnumExtendedAttributes.Favorite + ";");
            }

            ErrorCode status;

            if (ok)
            {
                status = ErrorCode.Success;
            }
            else
            {
                status = ErrorCode.DBNonQueryFailed;
            }

            return status;
        }
    }
}
