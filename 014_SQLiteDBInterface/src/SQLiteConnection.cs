#define DEBUG

using System;
using System.Data;
using System.Diagnostics;


namespace SQLiteDBInterface
{
    public partial class SQLiteConnection : IDbConnection
    {
        public string m_connect;
        public string m_database;
        /// <summary>
        /// Public and never set here, so ConnectionTimeout reports 0 unless assigned directly.
        /// </summary>
        public int m_timeout;
        public ConnectionState m_state;

        /// <summary>
        /// Native database handle that readers pass to sqlite3_reset. Pointer fields require
        /// compiling with unsafe code enabled.
        /// </summary>
        public unsafe SQLiteDB * m_db;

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
            // The new command has no connection. Callers must assign Connection before executing
            // it.
            return new SQLiteCommand();
        }

        virtual public void Open()
        {
            // Only records the Open state. Neither m_db nor the connection string is used here.
            m_state = ConnectionState.Open;
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
