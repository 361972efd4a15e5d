// Part of the SQL Server stand-in (see TSqlDriver.cs): the connection wrapper.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using Microsoft.Data.Sqlite;

namespace XManager.Stubs.SqlServer
{
    /// <summary>
    /// A SQLite connection that behaves like a SQL Server one towards XManager: the T-SQL
    /// functions and collations are registered when it opens, transactions are deferred (so
    /// readers do not lock each other out), and a transaction begun while one is open joins it.
    /// </summary>
    public class TSqlConnection : DbConnection
    {
        private static readonly ConcurrentDictionary<string, SchemaInfo> _schemas = new ConcurrentDictionary<string, SchemaInfo>();

        private readonly SqliteConnection _inner;

        public TSqlConnection()
            : this(new SqliteConnection())
        {
        }

        public TSqlConnection(string connectionString)
            : this(new SqliteConnection(connectionString))
        {
        }

        private TSqlConnection(SqliteConnection inner)
        {
            _inner = inner;
        }

        public SqliteConnection Inner
        {
            get { return _inner; }
        }

        /// <summary>The transaction now open on this connection, if any.</summary>
        internal TSqlTransaction CurrentTransaction { get; set; }

        /// <summary>String and decimal column names of the open database, for the rewriter.</summary>
        internal SchemaInfo Schema { get; private set; }

        public override string ConnectionString
        {
            get { return _inner.ConnectionString; }
            set { _inner.ConnectionString = value; }
        }

        public override string Database
        {
            get { return _inner.Database; }
        }

        public override string DataSource
        {
            get { return _inner.DataSource; }
        }

        public override string ServerVersion
        {
            get { return _inner.ServerVersion; }
        }

        public override ConnectionState State
        {
            get { return _inner.State; }
        }

        public override void ChangeDatabase(string databaseName)
        {
            _inner.ChangeDatabase(databaseName);
        }

        public override void Open()
        {
            _inner.Open();
            TSqlFunctions.Register(_inner);
            using (SqliteCommand pragma = _inner.CreateCommand())
            {
                pragma.CommandText = "PRAGMA journal_mode=WAL; PRAGMA schema_version;";
                long version = Convert.ToInt64(ExecuteLast(pragma));
                string key = _inner.DataSource ?? "";
                SchemaInfo schema;
                if (!_schemas.TryGetValue(key, out schema) || schema.Version != version)
                {
                    schema = SchemaInfo.Read(_inner, version);
                    _schemas[key] = schema;
                }
                Schema = schema;
            }
        }

        private static object ExecuteLast(SqliteCommand command)
        {
            object last = null;
            using (SqliteDataReader reader = command.ExecuteReader())
            {
                do
                {
                    while (reader.Read())
                    {
                        last = reader.GetValue(0);
                    }
                }
                while (reader.NextResult());
            }
            return last;
        }

        public override void Close()
        {
            CurrentTransaction = null;
            _inner.Close();
        }

        protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel)
        {
            // A second begin joins the open transaction and returns an object whose Commit and
            // Rollback do nothing. SqlConnection.BeginTransaction instead throws
            // InvalidOperationException, because it does not support parallel transactions.
            if (CurrentTransaction != null)
            {
                return new TSqlTransaction(this, null, isolationLevel);
            }
            CurrentTransaction = new TSqlTransaction(this, _inner.BeginTransaction(isolationLevel, true), isolationLevel);
            return CurrentTransaction;
        }

        protected override DbCommand CreateDbCommand()
        {
            TSqlCommand command = new TSqlCommand();
            command.Connection = this;
            return command;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                CurrentTransaction = null;
                _inner.Dispose();
            }
            base.Dispose(disposing);
        }
    }

    /// <summary>
    /// A transaction on a TSqlConnection. One begun while another is open (Inner is null) joins
    /// the open one: its Commit and Rollback leave the outer transaction to decide.
    /// </summary>
    public class TSqlTransaction : DbTransaction
    {
        private readonly TSqlConnection _connection;
        private readonly IsolationLevel _isolationLevel;

        internal TSqlTransaction(TSqlConnection connection, SqliteTransaction inner, IsolationLevel isolationLevel)
        {
            _connection = connection;
            Inner = inner;
            _isolationLevel = isolationLevel;
        }

        internal SqliteTransaction Inner { get; private set; }

        protected override DbConnection DbConnection
        {
            get { return _connection; }
        }

        public override IsolationLevel IsolationLevel
        {
            get { return _isolationLevel; }
        }

        public override void Commit()
        {
            if (Inner != null)
            {
                Inner.Commit();
                End();
            }
        }

        public override void Rollback()
        {
            if (Inner != null)
            {
                Inner.Rollback();
                End();
            }
        }

        private void End()
        {
            if (_connection.CurrentTransaction == this)
            {
                _connection.CurrentTransaction = null;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && Inner != null)
            {
                Inner.Dispose();
                End();
            }
            base.Dispose(disposing);
        }
    }

    /// <summary>
    /// Column names of a database by the kind of value they hold, read from its schema.
    /// </summary>
    internal class SchemaInfo
    {
        public long Version;
        public HashSet<string> StringColumns = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        public HashSet<string> DecimalColumns = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

        public static SchemaInfo Read(SqliteConnection connection, long version)
        {
            SchemaInfo info = new SchemaInfo { Version = version };
            HashSet<string> other = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            using (SqliteCommand command = connection.CreateCommand())
            {
                command.CommandText = "select p.name, p.type from sqlite_master m, pragma_table_info(m.name) p where m.type = 'table'";
                using (SqliteDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        string name = reader.GetString(0);
                        string type = reader.IsDBNull(1) ? "" : reader.GetString(1).ToUpperInvariant();
                        if (type.Contains("CHAR") || type.Contains("TEXT"))
                        {
                            info.StringColumns.Add(name);
                        }
                        else
                        {
                            other.Add(name);
                            if (type.Contains("DECIMAL") || type.Contains("FLOAT"))
                            {
                                info.DecimalColumns.Add(name);
                            }
                        }
                    }
                }
            }
            info.StringColumns.ExceptWith(other);
            return info;
        }
    }
}
