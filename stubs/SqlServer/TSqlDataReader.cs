// Part of the SQL Server stand-in (see TSqlDriver.cs): the data reader wrapper.
using System;
using System.Collections;
using System.Collections.Generic;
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
    /// INT → int); a computed column takes its type from its first value that is not NULL (REAL →
    /// decimal, INTEGER → long, text in the stored datetime form → DateTime), reading rows ahead
    /// when the type is asked before them (as NHibernate does).
    /// </summary>
    public class TSqlDataReader : DbDataReader
    {
        private static readonly Regex StoredDateTime = new Regex(@"^\d{4}-\d{2}-\d{2} \d{2}:\d{2}:\d{2}\.\d{3}$");

        private readonly SqliteDataReader _inner;
        private readonly Queue<object[]> _ahead = new Queue<object[]>();
        private Type[] _types;
        private string[] _declared;
        private object[] _row;
        private bool _done;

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
            get { return _row != null || _ahead.Count > 0 || _inner.HasRows; }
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
            _row = _ahead.Count > 0 ? _ahead.Dequeue() : Fetch();
            return _row != null;
        }

        /// <summary>The next row of the SQLite reader as its raw values, or null at the end.</summary>
        private object[] Fetch()
        {
            if (_done || !_inner.Read())
            {
                _done = true;
                return null;
            }
            object[] values = new object[_inner.FieldCount];
            _inner.GetValues(values);
            return values;
        }

        public override bool NextResult()
        {
            _types = null;
            _row = null;
            _ahead.Clear();
            _done = false;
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

        /// <summary>
        /// SqlDataReader takes a column's type from server metadata. Here a computed column's type
        /// is known only from its values, so asking for it may read rows ahead into _ahead, and
        /// Read serves those rows before it fetches more.
        /// </summary>
        public override Type GetFieldType(int ordinal)
        {
            if (_types == null)
            {
                // The declared names are read before any row is read ahead.
                _types = new Type[_inner.FieldCount];
                _declared = new string[_types.Length];
                for (int i = 0; i < _types.Length; i++)
                {
                    try
                    {
                        _declared[i] = _inner.GetDataTypeName(i);
                    }
                    catch (InvalidOperationException)
                    {
                    }
                }
                // A storage-class name is also what a declared INTEGER column (an identity) gives:
                // the schema tells a column from an expression.
                if (Array.Exists(_declared, d => d == "INTEGER"))
                {
                    foreach (DataRow column in _inner.GetSchemaTable().Rows)
                    {
                        int i = (int)column["ColumnOrdinal"];
                        if (_declared[i] == "INTEGER" && !(bool)column["IsExpression"])
                        {
                            _declared[i] = "BIGINT";
                        }
                    }
                }
            }
            if (_types[ordinal] == null)
            {
                _types[ordinal] = TypeOf(ordinal, _declared[ordinal]);
            }
            return _types[ordinal];
        }

        /// <summary>
        /// The declared type; for a computed column (SQLite names only its storage class) the
        /// type of its first value that is not NULL, from the current row or rows read ahead.
        /// </summary>
        private Type TypeOf(int ordinal, string declared)
        {
            // A computed column has no declared type: SQLite names only its storage class.
            if (declared == null || declared == "INTEGER" || declared == "REAL" || declared == "TEXT" || declared == "BLOB")
            {
                object value = FirstValue(ordinal);
                if (value is long)
                {
                    // SQL Server's count() and int arithmetic give int.
                    return (long)value >= int.MinValue && (long)value <= int.MaxValue ? typeof(int) : typeof(long);
                }
                if (value is double)
                {
                    return typeof(decimal);
                }
                if (value is byte[])
                {
                    return typeof(byte[]);
                }
                string text = value as string;
                return text != null && StoredDateTime.IsMatch(text) ? typeof(DateTime) : typeof(string);
            }
            declared = declared.ToUpperInvariant();
            if (declared.Contains("DECIMAL") || declared.Contains("NUMERIC") || declared.Contains("MONEY"))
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
            return typeof(string);
        }

        /// <summary>The column's first value that is not NULL, reading rows ahead as needed.</summary>
        private object FirstValue(int ordinal)
        {
            if (_row != null && !(_row[ordinal] is DBNull))
            {
                return _row[ordinal];
            }
            foreach (object[] row in _ahead)
            {
                if (!(row[ordinal] is DBNull))
                {
                    return row[ordinal];
                }
            }
            object[] next;
            while ((next = Fetch()) != null)
            {
                _ahead.Enqueue(next);
                if (!(next[ordinal] is DBNull))
                {
                    return next[ordinal];
                }
            }
            // A computed column that is NULL in every row comes back as null here, so TypeOf types
            // it as string.
            return null;
        }

        private object Raw(int ordinal)
        {
            if (_row == null)
            {
                throw new InvalidOperationException("No data exists for the row/column.");
            }
            return _row[ordinal];
        }

        public override bool IsDBNull(int ordinal)
        {
            return Raw(ordinal) is DBNull;
        }

        public override object GetValue(int ordinal)
        {
            object value = Raw(ordinal);
            if (value is DBNull)
            {
                return DBNull.Value;
            }
            Type type = GetFieldType(ordinal);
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
            // A value whose conversion raises FormatException is returned as stored, so GetValue
            // can give a type other than the one GetFieldType reports.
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

        /// <summary>
        /// The typed getters convert the stored value with Convert, so GetInt32 on a text column
        /// that holds digits succeeds. SqlDataReader's typed getters throw InvalidCastException
        /// unless the column already has that type.
        /// </summary>
        public override bool GetBoolean(int ordinal)
        {
            return Convert.ToBoolean(Raw(ordinal), CultureInfo.InvariantCulture);
        }

        public override byte GetByte(int ordinal)
        {
            return Convert.ToByte(Raw(ordinal), CultureInfo.InvariantCulture);
        }

        public override long GetBytes(int ordinal, long dataOffset, byte[] buffer, int bufferOffset, int length)
        {
            byte[] bytes = (byte[])Raw(ordinal);
            if (buffer == null)
            {
                return bytes.Length;
            }
            int count = (int)Math.Max(0, Math.Min(length, bytes.Length - dataOffset));
            Array.Copy(bytes, dataOffset, buffer, bufferOffset, count);
            return count;
        }

        /// <summary>
        /// Takes the first character of the text and throws IndexOutOfRangeException on an empty
        /// string. SqlDataReader.GetChar is not supported and throws NotSupportedException.
        /// </summary>
        public override char GetChar(int ordinal)
        {
            return GetString(ordinal)[0];
        }

        public override long GetChars(int ordinal, long dataOffset, char[] buffer, int bufferOffset, int length)
        {
            string text = GetString(ordinal);
            if (buffer == null)
            {
                return text.Length;
            }
            int count = (int)Math.Max(0, Math.Min(length, text.Length - dataOffset));
            text.CopyTo((int)dataOffset, buffer, bufferOffset, count);
            return count;
        }

        public override DateTime GetDateTime(int ordinal)
        {
            object value = Raw(ordinal);
            string text = value as string;
            return text != null ? TSqlFunctions.ParseDate(text) : Convert.ToDateTime(value, CultureInfo.InvariantCulture);
        }

        public override decimal GetDecimal(int ordinal)
        {
            return Convert.ToDecimal(Raw(ordinal), CultureInfo.InvariantCulture);
        }

        public override double GetDouble(int ordinal)
        {
            return Convert.ToDouble(Raw(ordinal), CultureInfo.InvariantCulture);
        }

        public override float GetFloat(int ordinal)
        {
            return Convert.ToSingle(Raw(ordinal), CultureInfo.InvariantCulture);
        }

        public override Guid GetGuid(int ordinal)
        {
            object value = Raw(ordinal);
            byte[] bytes = value as byte[];
            // A Guid stored as a blob is built from its bytes, and one stored as text, as
            // TSqlCommand writes them, is parsed. SqlDataReader reads a uniqueidentifier column
            // directly.
            return bytes != null ? new Guid(bytes) : new Guid(Convert.ToString(value, CultureInfo.InvariantCulture));
        }

        public override short GetInt16(int ordinal)
        {
            return Convert.ToInt16(Raw(ordinal), CultureInfo.InvariantCulture);
        }

        public override int GetInt32(int ordinal)
        {
            return Convert.ToInt32(Raw(ordinal), CultureInfo.InvariantCulture);
        }

        public override long GetInt64(int ordinal)
        {
            return Convert.ToInt64(Raw(ordinal), CultureInfo.InvariantCulture);
        }

        public override string GetString(int ordinal)
        {
            object value = Raw(ordinal);
            return value as string ?? Convert.ToString(value, CultureInfo.InvariantCulture);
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
