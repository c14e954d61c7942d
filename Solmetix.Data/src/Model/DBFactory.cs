/*
 * Finds and caches the SQLite databases the data layer works with: ReadDatabase opens the shipped
 * read-only files once under a lock, and DbFactory exposes them through properties that trigger
 * that load on first access. DbFactory also keeps a static map from a handle Guid, derived from a
 * data-source string, to each open Database. Init fills the map with the shipped databases and
 * marks them reserved so ReleaseDatabase keeps them. AddDatabase registers further writable
 * databases by path, and the lookup methods find which shipped or collection file holds a given
 * item. Init does nothing until DataProvider flags the data layer as initialized.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Solmetix.PrintShop.Resources;
using Solmetix.PrintShop.SKUs;

namespace Solmetix.Data.Model
{
    class DbFactory
    {
        /// <summary>
        /// Handles registered with reserve set; ReleaseDatabase leaves these in the map. Null until
        /// Init creates it together with _dbHandles.
        /// </summary>
        static List<Guid> _reservedHandles;
        /// <summary>
        /// Handle-to-database registry, null before Init. AddItemToDbHandles,
        /// GetDatabaseFromHandle, ReleaseDatabase and ContainsDatabase check for null and then
        /// store or find nothing.
        /// </summary>
        static Dictionary<Guid, Database> _dbHandles;


        /// <summary>
        /// Every shipped-database property follows this pattern: a null field triggers
        /// ReadDatabase.Init. Because that load runs once, a database whose file was absent stays
        /// null on every later access.
        /// </summary>
        internal static Database Master
        {
            get
            {
                if (ReadDatabase.masterDb == null)
                    ReadDatabase.Init();
                return ReadDatabase.masterDb;
            }
        }

        internal static Database Metadata
        {
            get
            {
                if (ReadDatabase.metadataDb == null)
                    ReadDatabase.Init();
                return ReadDatabase.metadataDb;
            }
        }

        #region ShippedTemplates
        internal static Database ProjectTemplatesStandard
        {
            get
            {
                if (ReadDatabase.projectTemplateStdDb == null)
                    ReadDatabase.Init();
                return ReadDatabase.projectTemplateStdDb;
            }
        }

        internal static Database ProjectTemplatesDeluxe
        {
            get
            {
                if (ReadDatabase.projectTemplateDlxDb == null)
                    ReadDatabase.Init();
                return ReadDatabase.projectTemplateDlxDb;
            }
        }

        internal static Database ProjectTemplatesPro
        {
            get
            {
                if (ReadDatabase.projectTemplateProDb == null)
                    ReadDatabase.Init();
                return ReadDatabase.projectTemplateProDb;
            }
        }

        #endregion ShippedTemplates
        #region Thumbs
        internal static Database ThumbsStandard
        {
            get
            {
                if (ReadDatabase.thumbsStdDb == null)
                    ReadDatabase.Init();
                return ReadDatabase.thumbsStdDb;
            }
        }

        internal static Database ThumbsDeluxe
        {
            get
            {
                if (ReadDatabase.thumbsDlxDb == null)
                    ReadDatabase.Init();
                return ReadDatabase.thumbsDlxDb;
            }
        }

        internal static Database ThumbsPro
        {
            get
            {
                if (ReadDatabase.thumbsProDb == null)
                    ReadDatabase.Init();
                return ReadDatabase.thumbsProDb;
            }
        }
        #endregion Thumbs
        #region Cache
        /// <summary>
        /// The writable databases come from WriteDatabase instead and are loaded by its own Init
        /// when the field is null.
        /// </summary>
        internal static Database ThumbnailCache
        {
            get
            {
                if (WriteDatabase._thumbnailCacheDb == null)
                    WriteDatabase.Init();
                return WriteDatabase._thumbnailCacheDb;
            }
        }
        #endregion Cache
        #region User
        internal static Database UserData
        {
            get
            {
                if (WriteDatabase._userDb == null)
                    WriteDatabase.Init();
                return WriteDatabase._userDb;
            }
        }
        #endregion User

        internal static String LocalApplicationDatabasePath()
        {
            return Constants.CommonAppDataPath;
        }

        internal static String LocalContentDatabasePath()
        {
            return Constants.CommonAppContentPath;
        }
        #region Internal Methods
        /// <summary>
        /// Loads the shipped databases and builds the registry on the first call only; later calls
        /// find _dbHandles set and skip registration. Null databases from absent files are skipped
        /// by AddItemToDbHandles, and the metadata database is loaded but not registered.
        /// </summary>
        internal static void Init()
        {
            // Before the data layer is flagged ready, nothing is loaded or registered, so the
            // registry stays null.
            if (!DataProvider._dataLayerInitialized)
                return;
            ReadDatabase.Init();
            if (null == _dbHandles)
            {
                _dbHandles = new Dictionary<Guid, Database>();
                _reservedHandles = new List<Guid>();
                AddItemToDbHandles(Master, true);
                AddItemToDbHandles(ProjectTemplatesStandard, true);
                AddItemToDbHandles(ProjectTemplatesDeluxe, true);
                AddItemToDbHandles(ProjectTemplatesPro, true);
                AddItemToDbHandles(ThumbsStandard, true);
                AddItemToDbHandles(ThumbsDeluxe, true);
                AddItemToDbHandles(ThumbsPro, true);
            }
        }
        #endregion

        /// <summary>
        /// Registers without reserving, so ReleaseDatabase can later remove the database.
        /// </summary>
        internal static Guid addItemToDbHandles(Database db)
        {
            return AddItemToDbHandles(db, false);
        }

        /// <summary>
        /// Returns a handle even when nothing is stored: Guid.Empty for a null db, the existing
        /// handle when that data source is already registered (the first instance stays), and the
        /// computed handle when the registry has not been built yet.
        /// </summary>
        internal static Guid AddItemToDbHandles(Database db, Boolean reserve)
        {
            if (null == db)
            {
                return Guid.Empty;
            }

            String dataSource = db.DataSource;
            Guid guid = computeDatabaseHandle(dataSource);

            if (null != _dbHandles && !_dbHandles.ContainsKey(guid) && Guid.Empty != guid)
            {
                if (reserve)
                {
                    _reservedHandles.Add(guid);
                }
                _dbHandles.Add(guid, db);
            }

            return guid;
        }

        internal static Guid computeDatabaseHandle(String dbSource)
        {
            /* the handle is the md5 sum of the upper-cased data source string,
             * turned into a GUID.
             */
            System.Text.UnicodeEncoding s = new System.Text.UnicodeEncoding();

            Guid guid;
            // Upper-casing makes the handle case-insensitive: "Data Source=C:\a.psDb" and "data
            // source=c:\A.PSDB" hash to the same Guid.
            byte[] e = s.GetBytes(dbSource.ToUpper());
            if (null != e)
            {
                string md5 = Database.ComputeMD5(e);

                guid = new Guid(md5);
            }
            else
            {
                guid = Guid.Empty;
            }
            return guid;
        }

        /// <summary>
        /// Finds the handle by a linear scan that compares DataSource strings exactly, so this
        /// match is case-sensitive; a null database or an unregistered one gives Guid.Empty.
        /// </summary>
        internal static Guid GetHandle(Database database)
        {
            if (database != null)
            {
                foreach (KeyValuePair<Guid, Database> iter in _dbHandles)
                {
                    if (database.DataSource == iter.Value.DataSource)
                        return iter.Key;
                }
            }
            return Guid.Empty;
        }

        internal static Database GetDatabaseFromHandle(Guid handle)
        {
            if (null != _dbHandles && _dbHandles.ContainsKey(handle))
            {
                return _dbHandles[handle];
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Builds the SQLite connection string for a file path together with the handle of that
        /// string, so the same path always yields the same handle.
        /// </summary>
        internal static String getSqliteDataSource(String path, out Guid handle)
        {
            String dataSource = "Data Source=" + path;
            handle = computeDatabaseHandle(dataSource);
            return dataSource;
        }

        /// <summary>
        /// Returns an already registered database for the path without creating another. Otherwise
        /// WriteDatabase builds one, and it is registered unreserved only on success; on failure
        /// the registry is unchanged and the error code is passed back.
        /// </summary>
        internal static ErrorCode AddDatabase(String path, Boolean addUserData, out Database database, out Guid handle)
        {
            getSqliteDataSource(path, out handle);
            database = GetDatabaseFromHandle(handle);
            if (null != database)
            {
                return ErrorCode.Success;
            }
            ErrorCode e = WriteDatabase.BuildWriteDatabase(path, addUserData, out database);
            if (ErrorCode.Success == e)
            {
                addItemToDbHandles(database);
                ContainsDatabase(handle);
            }
            return e;

        }

        /// <summary>
        /// Only registered, unreserved handles are removed and their connections flushed; unknown,
        /// reserved or empty handles are left alone, and Success is returned in every case.
        /// </summary>
        internal static ErrorCode ReleaseDatabase(Guid guid)
        {
            if (null != _dbHandles && _dbHandles.ContainsKey(guid) && !_reservedHandles.Contains(guid))
            {
                Database db = _dbHandles[guid];
                _dbHandles.Remove(guid);
                db.flushConnections();
                db = null;
            }
            return ErrorCode.Success;
        }

        /// <summary>
        /// Guid.Empty never counts as present, although AddItemToDbHandles returns it for a null
        /// database.
        /// </summary>
        internal static Boolean ContainsDatabase(Guid handle)
        {
            return null != _dbHandles && Guid.Empty != handle && _dbHandles.ContainsKey(handle);
        }

        /// <summary>
        /// This is a specialized function which returns the shipped database that 
        /// contains a specified collection (i.e. template)
        /// </summary>
        /// <param name="collection">Guid key for the collection of interest</param>
        /// <returns></returns>
        internal static Database GetShippedDatabaseFromCollectionId(Guid collection)
        {
            Database db = null;
            // Searched in the order Standard, Deluxe, Pro, then Master; the first database
            // containing the collection wins, and null comes back when none does.
            if (SearchService.ItemExists(ProjectTemplatesStandard, collection))
            {
                db = ProjectTemplatesStandard;
            }
            else if (SearchService.ItemExists(ProjectTemplatesDeluxe, collection))
            {
                db = ProjectTemplatesDeluxe;
            }
            else if (SearchService.ItemExists(ProjectTemplatesPro, collection))
            {
                db = ProjectTemplatesPro;
            }
            else if (SearchService.ItemExists(Master, collection))
            {
                db = Master;
            }
            return db;
        }

        internal static Database GetShippedDatabaseFromAssetTypeAndCollectionId(EnumAssetType assetType, Guid collection)
        {
            Database db;
            // Only these four project and template asset types resolve, and only against the three
            // project template databases in Standard, Deluxe, Pro order; Master is not consulted,
            // and any other asset type gives null.
            switch (assetType)
            {
                case EnumAssetType.ProjectSet:
                case EnumAssetType.TemplateGroup:
                case EnumAssetType.ProjectSetItem:
                case EnumAssetType.TemplateGroupItem:
		            if (SearchService.ItemExists(ProjectTemplatesStandard,collection))
		            {
		                db = ProjectTemplatesStandard;
		            }
		            else if (SearchService.ItemExists(ProjectTemplatesDeluxe,collection))
		            {
		                db = ProjectTemplatesDeluxe;
		            }
		            else if (SearchService.ItemExists(ProjectTemplatesPro,collection))
		            {
		                db = ProjectTemplatesPro;
		            }
                    else
                    {
                        db = null;
                    }
                    break;
                default:
                    db = null;
                    break;
            }
            return db;
        }

        internal static Database GetArtCollection(Guid collection, Guid assetId)
        {
            Database retval;
            // The collection is resolved to candidate file paths; a null or empty list gives null.
            List<String> collectionPath = DataProvider._cs.GetArtCollectionPath(ref collection);

            if (null != collectionPath && 0 < collectionPath.Count)
            {
                // With one path the file is opened without checking that it holds assetId; with
                // several, the first existing file whose Assets table has the asset wins. Each
                // Database created here is new and is not added to the registry.
                if (1 == collectionPath.Count)
                {
                    if (File.Exists(collectionPath[0]))
                    {
                        retval = new Database(Database.EnumDbType.DBType_SQLite, "Data Source=" + collectionPath[0]);
                        return retval;
                    }
                }
                else
                {
                    foreach (String tmp in collectionPath)
                    {
                        if (File.Exists(tmp))
                        {
                            Database db = new Database(Database.EnumDbType.DBType_SQLite, "Data Source=" + tmp);
                            // -1 marks the asset as absent from this file.
                            Int64 orderNbr = getItemId(db, assetId);
                            if (-1 != orderNbr)
                            {
                                return db;
                            }
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Looks up the asset's row id in Assets by its Guid, formatted through sqlGuid; callers
        /// treat -1 as not found.
        /// </summary>
        internal static Int64 getItemId(Database db, Guid x)
        {
            Int64 retval = db.getIntValue("SELECT aId FROM Assets WHERE aAsset = " + db.sqlGuid(x) + ";");
            return retval;
        }

        /// <summary>
        /// Same resolution as GetArtCollection, but over the project collection paths.
        /// </summary>
        internal static Database GetProjectCollection(Guid collection, Guid assetId)
        {
            Database retval;
            List<String> collectionPath = DataProvider._cs.GetProjectCollectionPath(ref collection);

            if (null != collectionPath && 0 < collectionPath.Count)
            {
                if (1 == collectionPath.Count)
                {
                    if (File.Exists(collectionPath[0]))
                    {
                        retval = new Database(Database.EnumDbType.DBType_SQLite, "Data Source=" + collectionPath[0]);
                        return retval;
                    }
                }
                else
                {
                    foreach (String tmp in collectionPath)
                    {
                        if (File.Exists(tmp))
                        {
                            Database db = new Database(Database.EnumDbType.DBType_SQLite, "Data Source=" + tmp);
                            Int64 orderNbr = getItemId(db, assetId);
                            if (-1 != orderNbr)
                            {
                                return db;
                            }
                        }
                    }
                }
            }
            return null;
        }
    }

    /// <summary>
    /// Keeps the shipped read-only databases in static fields shared by the whole process;
    /// DbFactory reads these fields directly.
    /// </summary>
    class ReadDatabase
    {
        /// <summary>
        /// Set once every load has been attempted, whether or not each file existed; nothing here
        /// resets it, so absent files are not retried.
        /// </summary>
        internal static bool Initialized = false;
        internal static Database masterDb = null;
        internal static Database projectTemplateStdDb = null;
        internal static Database projectTemplateDlxDb = null;
        internal static Database projectTemplateProDb = null;
        internal static Database thumbsStdDb = null;
        internal static Database thumbsDlxDb = null;
        internal static Database thumbsProDb = null;
        internal static Database metadataDb = null;

        private static Object myLock = new Object();

        /// <summary>
        /// The flag is tested without the lock, and _InitializeDatabases tests it again inside the
        /// lock, so two threads racing here load the files once.
        /// </summary>
        internal static void Init()
        {
            if (!Initialized)
            {
                lock (myLock)
                {
                    _InitializeDatabases();
                }
            }
        }

        private static void _InitializeDatabases()
        {
            if (Initialized) return;

                // Each field is loaded only while still null, so a database set earlier is kept.
                if (masterDb == null)
                {
                    masterDb = LoadDatabase(false, "master.psDb");
                }

                if (projectTemplateStdDb == null)
                {
                    projectTemplateStdDb = LoadDatabase(false,
                            "projectTemplatesStd.psDb");
                }
                if (projectTemplateDlxDb == null)
                {
                    projectTemplateDlxDb = LoadDatabase(false,
                            "projectTemplatesDlx.psDb");
                }
                if (projectTemplateProDb == null)
                {
                    projectTemplateProDb = LoadDatabase(false,
                            "projectTemplatesPro.psDb");
                }
                if (thumbsStdDb == null)
                {
                    thumbsStdDb = LoadDatabase(false, "thumbsStd.psDb");
                }
                if (thumbsDlxDb == null)
                {
                    thumbsDlxDb = LoadDatabase(false, "thumbsDlx.psDb");
                }
                if (thumbsProDb == null)
                {
                    thumbsProDb = LoadDatabase(false, "thumbsPro.psDb");
                }
                if (metadataDb == null)
                {
                    // The metadata file comes from the content path; the others come from the
                    // application data path.
                    metadataDb = LoadDatabase(true, "metadata.psdb");
                }

                Initialized = true;

        }

        /// <summary>
        /// Returns null when the file does not exist. If the registry already holds a database
        /// under this path's handle, that instance is reused; otherwise a new SQLite Database is
        /// created and not registered here.
        /// </summary>
        private static Database LoadDatabase(Boolean isContent, String dbPath)
        {
            String path;
            if (isContent)
            {
                // No separator is inserted between the directory and the file name; the two are
                // plainly concatenated.
                path= DbFactory.LocalContentDatabasePath() + dbPath;
            }
            else
            {
                path = DbFactory.LocalApplicationDatabasePath() + dbPath;
            }
            // Someone could create a SKU and not include a database in it,
            // so we check to make sure the file exists:
            Boolean exists = System.IO.File.Exists(path);

            if (exists)
            {

                Guid x;
                String dataSource = DbFactory.getSqliteDataSource(path, out x);
                Database retval;
                if (DbFactory.ContainsDatabase(x))
                {
                    retval = DbFactory.GetDatabaseFromHandle(x);
                }
                else
                {
                    retval = new Database(Database.EnumDbType.DBType_SQLite, dataSource); 
                }
                return retval;
            }
            return null;
        }
    } 
}
