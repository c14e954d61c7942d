using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using Solmetix.Data;
using Solmetix.Data.Model;
using Solmetix.PrintShop.Resources;
using Xunit;

namespace PrintShop.Tests.SolmetixData
{
    /// <summary>
    /// The data layer started as the program starts it (DataProvider.Init, but for the catalogue
    /// cache) over temporary databases: master.psDb as the build makes it, the user database and
    /// the thumbnail cache as the program makes them (see DataLayerTests); for the tests of the data
    /// layer and of the screens on it. The tests that use it are in the "SolmetixData" collection, since the data
    /// layer's state is static.
    /// </summary>
    public abstract class TemporaryDataLayer : IDisposable
    {
        protected readonly string dir = Path.Combine(Path.GetTempPath(), "data" + Guid.NewGuid().ToString("N"));
        protected readonly Database master;
        protected readonly Database user;
        protected readonly Database cache;
        protected readonly Guid artSubcategory = DataProvider.SynchronousGetDefaultUserArtSubcategory();

        protected TemporaryDataLayer()
        {
            Directory.CreateDirectory(dir);
            master = ShippedMaster();
            user = Build("userData.psDb", true);
            cache = Build("thumbCache.psDb", false);
            ReadDatabase.masterDb = master;
            ReadDatabase.Initialized = true;
            WriteDatabase._userDb = user;
            WriteDatabase._thumbnailCacheDb = cache;
            // Mono can't run the catalogue cache's constructor: its reads of the catalogue make
            // their assets through SearchService.createAsset, which names the WPF-typed
            // GuideLineAsset, and its palettes hold WPF brush data.
            DataProvider._cs = (CachingService)FormatterServices.GetUninitializedObject(typeof(CachingService));
            Assert.Equal(ErrorCode.Success, DataProvider.Init());
        }

        public void Dispose()
        {
            foreach (Database db in new[] { master, user, cache, ReadDatabase.projectTemplateStdDb })
            {
                if (null != db) db.flushConnections();
            }
            DataProvider._ws = null;
            DataProvider._cs = null;
            DataProvider._dataLayerInitialized = false;
            ReadDatabase.masterDb = null;
            ReadDatabase.projectTemplateStdDb = null;
            ReadDatabase.Initialized = false;
            WriteDatabase._userDb = null;
            WriteDatabase._thumbnailCacheDb = null;
            // Each test starts as a fresh process, with no open database registered.
            typeof(DbFactory).GetField("_dbHandles", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            Directory.Delete(dir, true);
        }

        protected Database Build(string name, bool userData)
        {
            Database db;
            Assert.Equal(ErrorCode.Success, WriteDatabase.BuildWriteDatabase(Path.Combine(dir, name), userData, out db));
            return db;
        }

        /// <summary>
        /// As 006's target ShippedDatabases makes it: the sqlite3 shell runs Master.sql from the
        /// folder of the scripts.
        /// </summary>
        private Database ShippedMaster()
        {
            string path = Path.Combine(dir, "master.psDb");
            string scripts = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ShippedDatabases");
            using (Process shell = Process.Start(new ProcessStartInfo("sqlite3", "\"" + path + "\"")
                { WorkingDirectory = scripts, UseShellExecute = false, RedirectStandardInput = true }))
            {
                shell.StandardInput.Write(File.ReadAllText(Path.Combine(scripts, "Master.sql")));
                shell.StandardInput.Close();
                shell.WaitForExit();
                Assert.Equal(0, shell.ExitCode);
            }
            return new Database(Database.EnumDbType.DBType_SQLite, "Data Source=" + path);
        }

        protected static void Execute(Database db, string sql, params object[] values)
        {
            object[] parameters = values.Select(v => (object)db.CreateDataParameter("p", v)).ToArray();
            Assert.True(db.executeParameterizedNonQuery(sql, parameters));
        }

        /// <summary>
        /// A raster image with its blob, thumbnail and attributes, as the writer stores one.
        /// </summary>
        protected static Guid InsertImage(Database db, long aId, string name)
        {
            Guid id = Guid.NewGuid();
            Execute(db, "INSERT INTO Blobs VALUES (?, ?, ?);", aId, Guid.NewGuid(), new byte[] { 1, 2, 3 });
            Execute(db, "INSERT INTO RenderedBlobs VALUES (?, ?, ?);", aId, Guid.NewGuid(), new byte[] { 9, (byte)aId });
            Execute(db, "INSERT INTO Assets VALUES (?, ?, ?, ?, ?, ?, ?);", aId, id, (int)EnumAssetType.RasterImage, name, false, aId, aId);
            Execute(db, "INSERT INTO ImageAttributes VALUES (?, ?, ?, ?, ?, ?, ?, ?, ?, ?);", aId, aId, name + ".png", 640.0, 480.0,
                (int)Solmetix.Common.Data.EnumMeasurementUnit.Pixels, (int)Solmetix.Common.Data.EnumImageFormat.Png,
                (int)Solmetix.Common.Data.EnumImageType.Photo, 3L, 0L);
            return id;
        }
    }
}
