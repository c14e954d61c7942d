/*
 * Runs SQL text against the native SQLite handle of a SQLiteConnection, either as a single
 * sqlite3_exec over the whole text or through a SQLiteDataReader that prepares the first statement
 * and binds the parameters by position. ExecuteNonQuery chooses between these paths by whether any
 * parameters were added, while ExecuteScalar and ExecuteReader always take the prepared path.
 * Connection must be set to an open SQLiteConnection before any Execute method is called, because
 * each of them casts it to reach its handle. Readers used within one call are closed in a finally
 * block, so their statement is reset even when reading throws.
 */
#define DEBUG

using System;
using System.Data;

using System.Diagnostics;

namespace SQLiteDBInterface
{
    public partial class SQLiteCommand : IDbCommand 
    {
        /// <summary>
        /// Must hold a SQLiteConnection, because the execute paths cast it to reach the native
        /// handle.
        /// </summary>
        IDbConnection m_connection;
        IDbTransaction m_trans;
        string m_cmdText;
        IDbDataParameter m_param;
        int m_timeout;
        CommandType m_type;
        SQLiteDataParameterCollection m_parameters;
        UpdateRowSource m_rowSource;
        IDataReader m_reader;
        CommandBehavior m_cmdBehavior;

        public SQLiteCommand(string sSQL)
        {
            m_cmdText = sSQL;
            m_timeout = 1000;
            m_cmdBehavior = CommandBehavior.Default;
            // Created in both constructors so that ExecuteNonQuery can read its Count without a
            // null check.
            m_parameters = new  SQLiteDataParameterCollection();
        }

        public SQLiteCommand ()
        {
            m_cmdText = "";
            m_timeout = 1000;
            m_cmdBehavior = CommandBehavior.Default;

            m_parameters = new SQLiteDataParameterCollection();
        }

        virtual public IDbConnection Connection
        {
            get
            {
                return m_connection;
            }

            set
            {
                m_connection = value;
            }
        }

        virtual public IDbTransaction Transaction
        {
            get
            {
                return m_trans;
            }
            set
            {
                m_trans = value;
            }
        }

        virtual public string CommandText
        {
            get
            {
                return m_cmdText;
            }

            set
            {
                m_cmdText = value;
            }
        }

        virtual public int CommandTimeout
        {
            get
            {
                return m_timeout;
            }

            set
            {
                m_timeout = value;
            }
        }

        virtual public CommandType CommandType
        {
            get
            {
                return m_type;
            }
            set
            {
                m_type = value;
            }
        }

        public virtual IDataParameterCollection Parameters
        {
            get
            {
                return m_parameters;
            }

            set
            {
                Debug.Assert(false, "not implemented");
            }
        }

        virtual public void Prepare()
        {
            Debug.Assert(false, "not implemented");
        }

        virtual public void Cancel()
        {
            Debug.Assert(false, "not implemented");
        }

        virtual public IDbDataParameter CreateParameter()
        {
            Debug.Assert(false, "not implemented");
            return m_param;
        }

        virtual public int ExecuteNonQuery()
        {
            // With no parameters, sqlite3_exec runs every statement in the text. With parameters,
            // only the first statement is prepared and bound. Example: "INSERT ...; INSERT ..."
            // with no parameters inserts two rows and returns 1.
            if (0 == m_parameters.Count)
            {
                return _ExecuteNonQuery();
            }
            return _PreparedExecuteNonQuery();
        }

        virtual public UpdateRowSource UpdatedRowSource
        {
            get
            {
                return m_rowSource;
            }

            set
            {
                m_rowSource = value;
            }
        }

        protected virtual void Dispose(bool disposing)
        {
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        virtual public IDataReader ExecuteReader(CommandBehavior behavior)
        {
            Debug.Assert(false, "not implemented");
            return m_reader;
        }

        virtual public IDataReader ExecuteReader()
        {
            // The parameters are bound as for ExecuteScalar. The reader is kept in m_reader, which
            // ExecuteReader(behavior) returns.
            SQLiteDataReader reader = _PreparedReader();
            m_reader = reader;
            // The caller owns this reader and must Close it so its statement is reset.
            return reader;
        }

        /// <summary>
        /// Runs the whole text, which may hold several statements, and returns the rows changed by
        /// the last one.
        /// </summary>
        unsafe int _ExecuteNonQuery()
        {
            // A Connection that is not a SQLiteConnection throws InvalidCastException here, and a
            // null Connection throws NullReferenceException when m_db is read.
            SQLiteDB* db = ((SQLiteConnection)m_connection).m_db;
            // The three null pointers give sqlite3_exec no row callback, no callback argument and
            // no error-message out pointer, so any rows the statements return are discarded.
            SQLiteDB.Check(db, SQLiteDB.sqlite3_exec(db, SQLiteDB.Utf8(m_cmdText), IntPtr.Zero, IntPtr.Zero, IntPtr.Zero));
            return SQLiteDB.sqlite3_changes(db);
        }

        unsafe int _PreparedExecuteNonQuery()
        {
            SQLiteDataReader reader = _PreparedReader();
            try
            {
                // One Read runs the statement. Its bool result is ignored because only the change
                // count is wanted, and that count is read before the finally block closes the
                // reader.
                reader.Read();
                return SQLiteDB.sqlite3_changes(reader.m_connection.m_db);
            }
            finally
            {
                reader.Close();
            }
        }

        virtual public object ExecuteScalar()
        {
            SQLiteDataReader reader = _PreparedReader();
            try
            {
                // Only the first column of the first row is returned. When there are no rows the
                // result is null, not DBNull.
                return reader.Read() ? reader.GetValue(0) : null;
            }
            finally
            {
                // Closing here resets the statement whether GetValue succeeded or threw.
                reader.Close();
            }
        }

        /// <summary>
        /// Prepares the first statement and binds the parameters, in order, to its '?'s; their
        /// names are not used.
        /// </summary>
        unsafe SQLiteDataReader _PreparedReader()
        {
            SQLiteDataReader reader = new SQLiteDataReader(m_connection, m_cmdText);
            for (int i = 0; i < m_parameters.Count; ++i)
            {
                // SQLite numbers parameters from 1, so slot 0 binds to the first '?'. Example:
                // values 5 and "a" bind 5 to ?1 and "a" to ?2.
                int rc = SQLiteDB.Bind(reader.m_stmt, i + 1, ((IDataParameter)m_parameters[i]).Value);
                // The return code of each bind is checked against the connection's handle before
                // the next parameter is bound.
                SQLiteDB.Check(reader.m_connection.m_db, rc);
            }
            return reader;
        }
    }
}
