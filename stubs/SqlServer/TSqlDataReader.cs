// Part of the SQL Server stand-in (see TSqlDriver.cs): the data reader wrapper.
using System;
using System.Collections;
using System.Data;
using System.Data.Common;
using System.Globalization;
using System.Text.RegularExpressions;
using Microsoft.Data.Sqlite;

namespace XManager.Stubs.SqlServer
{
    /// <summary>
    /// Reads SQLite results as SQL Server would type them: a column's CLR type comes from its
    /// declared type (DECIMAL → decimal, DATETIME → DateTime, BIT → bool, UNIQUEIDENTIFIER → Guid,
    /// INT → int); a computed column takes its type from the first row (REAL → decimal, INTEGER →
    /// long, text in the stored datetime form → DateTime).
    /// </summary>
    public class TSqlDataReader : DbDataReader
    {
        private static readonly Regex StoredDateTime = new Regex(@"^\d{4}-\d{2}-\d{2} \d{2}:\d{2}:\d{2}\.\d{3}$");

        private readonly SqliteDataReader _inner;
        private Type[] _types;
        private bool _onRow;
        private bool _peeked;

        public TSqlDataReader(SqliteDataReader inner)
        {
            _inner = inner;
        }

        public override int Depth
        {
            get { return _inner.Depth; }
        }

        public override int FieldCount
        {
            get { return _inner.FieldCount; }
        }

        public override bool HasRows
        {
            get { return _inner.HasRows; }
        }

        public override bool IsClosed
        {
            get { return _inner.IsClosed; }
        }

        public override int RecordsAffected
        {
            get { return _inner.RecordsAffected; }
        }

        public override object this[int ordinal]
        {
            get { return GetValue(ordinal); }
        }

        public override object this[string name]
        {
            get { return GetValue(GetOrdinal(name)); }
        }

        public override bool Read()
        {
            if (_peeked)
            {
                _peeked = false;
                return _onRow;
            }
            _onRow = _inner.Read();
            return _onRow;
        }

        public override bool NextResult()
        {
            _types = null;
            _onRow = false;
            _peeked = false;
            return _inner.NextResult();
        }

        public override void Close()
        {
            _inner.Close();
        }

        public override string GetName(int ordinal)
        {
            return _inner.GetName(ordinal);
        }

        public override int GetOrdinal(string name)
        {
            return _inner.GetOrdinal(name);
        }

        public override string GetDataTypeName(int ordinal)
        {
            return _inner.GetDataTypeName(ordinal);
        }

        public override DataTable GetSchemaTable()
        {
            return _inner.GetSchemaTable();
        }

        public override IEnumerator GetEnumerator()
        {
            return new DbEnumerator(this);
        }

        public override Type GetFieldType(int ordinal)
        {
            if (_types == null)
            {
                _types = new Type[_inner.FieldCount];
            }
            if (_types[ordinal] == null)
            {
                _types[ordinal] = TypeOf(ordinal);
            }
            return _types[ordinal];
        }

        /// <summary>
        /// The declared type, or else the first row's: asked before any row is read (as
        /// NHibernate does), the reader reads the first row ahead and hands it to the next Read.
        /// </summary>
        private Type TypeOf(int ordinal)
        {
            string declared;
            try
            {
                declared = _inner.GetDataTypeName(ordinal).ToUpperInvariant();
            }
            catch (InvalidOperationException)
            {
                if (_onRow || _peeked)
                {
                    return typeof(string);
                }
                _onRow = _inner.Read();
                _peeked = true;
                return _onRow ? TypeOf(ordinal) : typeof(string);
            }
            if (declared.Contains("DECIMAL") || declared.Contains("NUMERIC") || declared.Contains("MONEY") || declared == "REAL")
            {
                return typeof(decimal);
            }
            if (declared.Contains("DATE") || declared.Contains("TIME"))
            {
                return typeof(DateTime);
            }
            if (declared == "BIT" || declared.StartsWith("BOOL"))
            {
                return typeof(bool);
            }
            if (declared == "UNIQUEIDENTIFIER")
            {
                return typeof(Guid);
            }
            if (declared == "INT" || declared == "SMALLINT" || declared == "TINYINT")
            {
                return typeof(int);
            }
            if (declared.Contains("INT"))
            {
                return typeof(long);
            }
            if (declared.Contains("FLOA") || declared.Contains("DOUB"))
            {
                return typeof(double);
            }
            try
            {
                if (declared == "BLOB")
                {
                    return _inner.IsDBNull(ordinal) ? typeof(string) : typeof(byte[]);
                }
                if (declared == "TEXT" && StoredDateTime.IsMatch(_inner.GetString(ordinal)))
                {
                    return typeof(DateTime);
                }
            }
            catch (InvalidOperationException)
            {
                // A result without rows has no value to look at.
            }
            return typeof(string);
        }

        public override bool IsDBNull(int ordinal)
        {
            return _inner.IsDBNull(ordinal);
        }

        public override object GetValue(int ordinal)
        {
            if (_inner.IsDBNull(ordinal))
            {
                return DBNull.Value;
            }
            Type type = GetFieldType(ordinal);
            object value = _inner.GetValue(ordinal);
            if (type == typeof(string))
            {
                return value as string ?? Convert.ToString(value, CultureInfo.InvariantCulture);
            }
            if (type == typeof(DateTime))
            {
                return GetDateTime(ordinal);
            }
            if (type == typeof(Guid))
            {
                return GetGuid(ordinal);
            }
            if (type == typeof(byte[]))
            {
                return value;
            }
            try
            {
                return Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
            }
            catch (FormatException)
            {
                return value;
            }
        }

        public override int GetValues(object[] values)
        {
            int count = Math.Min(values.Length, FieldCount);
            for (int i = 0; i < count; i++)
            {
                values[i] = GetValue(i);
            }
            return count;
        }

        public override bool GetBoolean(int ordinal)
        {
            return Convert.ToBoolean(_inner.GetValue(ordinal), CultureInfo.InvariantCulture);
        }

        public override byte GetByte(int ordinal)
        {
            return Convert.ToByte(_inner.GetValue(ordinal), CultureInfo.InvariantCulture);
        }

        public override long GetBytes(int ordinal, long dataOffset, byte[] buffer, int bufferOffset, int length)
        {
            return _inner.GetBytes(ordinal, dataOffset, buffer, bufferOffset, length);
        }

        public override char GetChar(int ordinal)
        {
            return _inner.GetChar(ordinal);
        }

        public override long GetChars(int ordinal, long dataOffset, char[] buffer, int bufferOffset, int length)
        {
            return _inner.GetChars(ordinal, dataOffset, buffer, bufferOffset, length);
        }

        public override DateTime GetDateTime(int ordinal)
        {
            object value = _inner.GetValue(ordinal);
            string text = value as string;
            return text != null ? TSqlFunctions.ParseDate(text) : Convert.ToDateTime(value, CultureInfo.InvariantCulture);
        }

        public override decimal GetDecimal(int ordinal)
        {
            return Convert.ToDecimal(_inner.GetValue(ordinal), CultureInfo.InvariantCulture);
        }

        public override double GetDouble(int ordinal)
        {
            return Convert.ToDouble(_inner.GetValue(ordinal), CultureInfo.InvariantCulture);
        }

        public override float GetFloat(int ordinal)
        {
            return Convert.ToSingle(_inner.GetValue(ordinal), CultureInfo.InvariantCulture);
        }

        public override Guid GetGuid(int ordinal)
        {
            object value = _inner.GetValue(ordinal);
            byte[] bytes = value as byte[];
            return bytes != null ? new Guid(bytes) : new Guid(Convert.ToString(value, CultureInfo.InvariantCulture));
        }

        public override short GetInt16(int ordinal)
        {
            return Convert.ToInt16(_inner.GetValue(ordinal), CultureInfo.InvariantCulture);
        }

        public override int GetInt32(int ordinal)
        {
            return Convert.ToInt32(_inner.GetValue(ordinal), CultureInfo.InvariantCulture);
        }

        public override long GetInt64(int ordinal)
        {
            return Convert.ToInt64(_inner.GetValue(ordinal), CultureInfo.InvariantCulture);
        }

        public override string GetString(int ordinal)
        {
            return _inner.GetString(ordinal);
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
