// Part of the SQL Server stand-in (see TSqlDriver.cs): the command wrapper.
using System;
using System.Data;
using System.Data.Common;
using System.Globalization;
using Microsoft.Data.Sqlite;

namespace XManager.Stubs.SqlServer
{
    /// <summary>
    /// A command whose T-SQL text is rewritten for SQLite before it runs, whose parameter values
    /// are stored the way the schema keeps them (dates as text, decimals as REAL, Guids as text),
    /// and whose results come back by their declared types.
    /// </summary>
    public class TSqlCommand : DbCommand
    {
        /// <summary>The text form of a datetime value in the database.</summary>
        public const string DateTimeFormat = "yyyy-MM-dd HH:mm:ss.fff";

        private readonly SqliteCommand _inner = new SqliteCommand();
        private TSqlConnection _connection;
        private TSqlTransaction _transaction;
        private string _commandText;
        private bool _rewritten;

        public override string CommandText
        {
            get { return _commandText; }
            set
            {
                _commandText = value;
                _rewritten = false;
            }
        }

        public override int CommandTimeout
        {
            get { return _inner.CommandTimeout; }
            set { _inner.CommandTimeout = value; }
        }

        public override CommandType CommandType
        {
            get { return _inner.CommandType; }
            set { _inner.CommandType = value; }
        }

        public override bool DesignTimeVisible { get; set; }

        public override UpdateRowSource UpdatedRowSource
        {
            get { return _inner.UpdatedRowSource; }
            set { _inner.UpdatedRowSource = value; }
        }

        protected override DbConnection DbConnection
        {
            get { return _connection; }
            set
            {
                _connection = (TSqlConnection)value;
                _inner.Connection = _connection == null ? null : _connection.Inner;
            }
        }

        protected override DbParameterCollection DbParameterCollection
        {
            get { return _inner.Parameters; }
        }

        protected override DbTransaction DbTransaction
        {
            get { return _transaction; }
            set { _transaction = (TSqlTransaction)value; }
        }

        public override void Cancel()
        {
            _inner.Cancel();
        }

        protected override DbParameter CreateDbParameter()
        {
            return _inner.CreateParameter();
        }

        /// <summary>
        /// Does nothing here, whereas SqlCommand.Prepare creates a prepared version of the command
        /// on the server.
        /// </summary>
        public override void Prepare()
        {
        }

        public override int ExecuteNonQuery()
        {
            Ready();
            return _inner.ExecuteNonQuery();
        }

        public override object ExecuteScalar()
        {
            using (DbDataReader reader = ExecuteDbDataReader(CommandBehavior.Default))
            {
                return reader.Read() ? reader.GetValue(0) : null;
            }
        }

        protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior)
        {
            Ready();
            return new TSqlDataReader(_inner.ExecuteReader(behavior));
        }

        /// <summary>
        /// Rewrites the text once, joins the connection's open transaction and converts the
        /// parameter values to their stored form.
        /// </summary>
        private void Ready()
        {
            if (!_rewritten)
            {
                _inner.CommandText = TSqlRewriter.Rewrite(_commandText, _connection == null ? null : _connection.Schema);
                _rewritten = true;
            }
            // The command runs in whatever transaction the connection has open and ignores its own
            // Transaction property. SqlCommand instead throws InvalidOperationException when the
            // connection has a pending local transaction that is not assigned to the command.
            TSqlTransaction open = _connection == null ? null : _connection.CurrentTransaction;
            _inner.Transaction = open == null ? null : open.Inner;
            foreach (SqliteParameter parameter in _inner.Parameters)
            {
                object value = parameter.Value;
                if (value is DateTime)
                {
                    parameter.DbType = DbType.String;
                    parameter.Value = ((DateTime)value).ToString(DateTimeFormat, CultureInfo.InvariantCulture);
                }
                else if (value is Guid)
                {
                    parameter.DbType = DbType.String;
                    parameter.Value = value.ToString();
                }
                else if (value is decimal)
                {
                    parameter.DbType = DbType.Double;
                    parameter.Value = (double)(decimal)value;
                }
                else if (value == null)
                {
                    parameter.Value = DBNull.Value;
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _inner.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
