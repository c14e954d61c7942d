/*
 * Wraps one native SQLite database handle for the IDbConnection interface. The constructor opens
 * the handle at once, so commands can use it whether or not Open is called. Open only sets the
 * reported State, and Close releases the handle and nulls it. Commands and readers reach the
 * handle through the public m_db field.
 */
#define DEBUG

using System;
using System.Data;
using System.Data.Common;
using System.Diagnostics;


namespace SQLiteDBInterface
{
    public partial class SQLiteConnection : IDbConnection
    {
        public string m_connect;
        public string m_database;
        public int m_timeout;
        /// <summary>
        /// Starts as Closed, the enum's zero value, even though the handle is already open. A
        /// reader's Close may set it to Broken.
        /// </summary>
        public ConnectionState m_state;

        /// <summary>
        /// Set by sqlite3_open_v2 in the constructor and set to null by Close.
        /// </summary>
        public unsafe SQLiteDB * m_db;

        /// <summary>
        /// Opens (or creates) the file named by the "Data Source" key; Open then only records the
        /// state.
        /// </summary>
        unsafe public SQLiteConnection(string connect)
        {
            m_connect = connect;
            // Example: "Data Source=app.db;Version=3" gives "app.db", and only this value is
            // passed to the native open.
            m_database = (string)new DbConnectionStringBuilder { ConnectionString = connect }["Data Source"];
            // READWRITE together with CREATE creates the file when it does not exist. The null
            // last argument selects the default VFS.
            int rc = SQLiteDB.sqlite3_open_v2(SQLiteDB.Utf8(m_database), out m_db, SQLiteDB.SQLITE_OPEN_READWRITE | SQLiteDB.SQLITE_OPEN_CREATE, IntPtr.Zero);
            SQLiteDB.Check(m_db, rc);
        }

        virtual public ConnectionState State
        {
            get
            {
                return m_state;
            }
        }

        virtual public string Database
        {
            get
            {
                return m_database;
            }

            set
            {
                m_database = value;
            }
        }

        virtual public string ConnectionString
        {
            get
            {
                return m_connect;
            }

            set
            {
                m_connect = value;
            }
        }

        virtual public int ConnectionTimeout
        {
            get
            {
                return m_timeout;
            }
        }

        virtual public IDbTransaction BeginTransaction(IsolationLevel il)
        {
            Debug.Assert(false, "not implemented");
            return new SQLiteTransaction();
        }

        virtual public IDbTransaction BeginTransaction()
        {
            Debug.Assert(false, "not implemented");
            return new SQLiteTransaction();
        }

        virtual public void ChangeDatabase(string dbName)
        {
            Debug.Assert(false, "not implemented");
        }

        virtual public IDbCommand CreateCommand()
        {
            // The new command has no connection, so the caller must set Connection before
            // executing it.
            return new SQLiteCommand();
        }

        virtual public void Open()
        {
            m_state = ConnectionState.Open;
        }

        /// <summary>
        /// Statements not yet finalized keep the native connection until they are.
        /// </summary>
        unsafe virtual public void Close()
        {
            SQLiteDB.sqlite3_close_v2(m_db);
            // Once the field is null, a second Close passes null, which sqlite3_close_v2 treats as
            // a no-op. This makes Dispose after Close harmless.
            m_db = null;
            m_state = ConnectionState.Closed;
        }

        protected virtual void Dispose(bool disposing)
        {
            // Dispose and Close end in the same release of the native handle.
            Close();
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
