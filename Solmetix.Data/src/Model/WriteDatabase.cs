/*
 * Creates and opens the SQLite databases the data layer uses. Init registers the user data
 * database and the thumbnail cache with DbFactory once each and keeps them in static fields.
 * BuildWriteDatabase prepares a database file at a given path: an existing file is checked with
 * simple reads, and a new file goes to AddSchemaToDatabase, which runs schema scripts stored in
 * the assembly and, when asked, seeds default user records.
 */
using System;
using System.IO;
using Solmetix.PrintShop.Resources;
using Solmetix.Common.Utilities;
using Solmetix.PrintShop.SKUs;

namespace Solmetix.Data.Model
{
    internal class WriteDatabase
    {
        internal static Database _userDb = null;
        internal static Database _thumbnailCacheDb = null;

        internal static void Init()
        {
            // Until the data layer reports itself initialized, nothing is opened and both fields
            // keep their values, so a later call can still open them.
            if (!DataProvider._dataLayerInitialized)
            {
                return;
            }

            // These null checks make repeated calls open each database only once.
            if (null == _userDb)
            {
                 // Add the UserData Database at the path of Constants.UserDataPath + "userData.psDb"
                 // with the isWriteDatabase parameter set true
                 string userDbPath = Constants.UserDataPath + "userData.psDb";
                 bool isWriteDatabase = true;
                 Guid id;
                 DbFactory.AddDatabase( userDbPath, isWriteDatabase, out _userDb, out id );
            }

            if (null == _thumbnailCacheDb)
            {
                // Add the Thumbnail Cache Database at the local application database path + "thumbCache.psDb"
                // with the isWriteDatabase parameter set false
                string thumbCacheDbPath = DbFactory.LocalApplicationDatabasePath() + "thumbCache.psDb";
                bool isWriteDatbase = false;
                Guid id;
                DbFactory.AddDatabase( thumbCacheDbPath, isWriteDatbase, out _thumbnailCacheDb, out id );
            }
        }

        internal static ErrorCode BuildWriteDatabase(string path, bool addUserData, out Database writeDb)
        {
            writeDb = null;

            string userDataDbDir = String.Empty;
            try
            {
                // make sure that the directory exists to hold the database file
                int idx = path.LastIndexOf('\\');
                if (-1 < idx)
                {
                    userDataDbDir = path.Substring(0, idx);
                    if (!Directory.Exists(userDataDbDir))
                    {
                        Directory.CreateDirectory(userDataDbDir);
                    }
                }
            }
            catch (Exception e)
            {
                DataModelSupport.SLogErrorLine(e, "Exception while creating '" + userDataDbDir + "'" + e.Message);
                return ErrorCode.DatabaseError;
            }

            if ( path == null || path.Length == 0 )
                return ErrorCode.InvalidPath;

            bool bDbExists = File.Exists(path);

            Guid id;
            string dataSource = DbFactory.getSqliteDataSource(path, out id);

            // writeDb is assigned before validation, so callers receive a Database object even
            // when FileInvalid is returned.
            writeDb = new Database(Database.EnumDbType.DBType_SQLite, dataSource);

            if (bDbExists)
            {
                // try to perform simple operations in the database to determine if it can be used
                bDbExists = SearchService.CheckDbReadOperations(writeDb);
                if (!bDbExists)
                {
                    return ErrorCode.FileInvalid;
                }
                else
                {
                    // we already have a usable userdata database -- no need to add schemas
                    return ErrorCode.SUCCESS;
                }
            }
            else
            {
                // Try to add the schemas
                ErrorCode eRet = AddSchemaToDatabase( writeDb, addUserData );
                return eRet;
            }
        }

        /// <summary>
        /// Runs Schema.txt, and UserData.txt when addUserData is set, inside one transaction.
        /// EndTransaction runs in finally on failure as well, and a failure returns
        /// DatabaseSchemaError before any default assets are written.
        /// </summary>
        internal static ErrorCode AddSchemaToDatabase(Database db, bool addUserData)
        {
            long start = DateTime.UtcNow.Ticks;

            string schemas = DataModelSupport.FindStringItemInAssembly("Schema.txt");
            String psUserData = String.Empty;
            if (addUserData)
                psUserData = DataModelSupport.FindStringItemInAssembly("UserData.txt");

            try
            {
                db.BeginTransaction();
                db.executeNonQuery(schemas);
                if (addUserData)
                    db.executeNonQuery(psUserData);
            }
            catch (Exception e)
            {
                ErrorCode error = ErrorCode.DatabaseSchemaError;
                DataModelSupport.SLogErrorLine( e, "Exception occurred " + e.ToString() );
                return error;
            }
            finally
            {
                db.EndTransaction();
            }

            if (addUserData)
            {
                // create a default user tray
                UserTrayAsset utAsset = new UserTrayAsset(Guid.NewGuid());
                utAsset.FriendlyName = "User Tray";

                if (DataProvider._ws != null)
                {
                    DataProvider._ws.WriteAsset(db, utAsset);
                }

                for (int i = 1; i <= 20; i++)
                {
                    // create default user profiles
                    UserProfileAsset upAsset = new UserProfileAsset(Guid.NewGuid());
                    upAsset.FriendlyName = "User Profile " + i.ToString();

                    if (DataProvider._ws != null)
                    {
                       // No Thumbnail is needed, just create Asset
                       DataProvider._ws.WriteAsset(db, upAsset);
                    }
                }
            }

            long stop = DateTime.UtcNow.Ticks;
            // Ticks are 100-nanosecond units, so 25,000,000 elapsed ticks are logged as 2.5
            // seconds.
            double seconds = (double)(stop - start) / (double)TimeSpan.TicksPerSecond;
            DataModelSupport.SLogInfoLine(db, "creating " + db.DataSource + " took " + seconds + " seconds");

            return ErrorCode.SUCCESS;
        }
    }
}
