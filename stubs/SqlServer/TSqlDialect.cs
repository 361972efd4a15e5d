// Part of the SQL Server stand-in (see TSqlDriver.cs): the NHibernate dialect.
using System.Data;
using NHibernate;
using NHibernate.Dialect;
using NHibernate.Dialect.Function;
using NHibernate.SqlTypes;

namespace XManager.Stubs.SqlServer
{
    /// <summary>
    /// SQLite dialect whose column types keep SQL Server's meaning for the stand-in: text compares
    /// case-insensitively, datetimes compare as dates, decimals are REAL with a DECIMAL name (so
    /// their sums stay decimal), and bits, ints and uniqueidentifiers read back as such.
    /// </summary>
    public class TSqlDialect : SQLiteDialect
    {
        protected override void RegisterColumnTypes()
        {
            base.RegisterColumnTypes();
            RegisterColumnType(DbType.String, "NVARCHAR(255) COLLATE TSQLTEXT");
            RegisterColumnType(DbType.String, 4000, "NVARCHAR($l) COLLATE TSQLTEXT");
            RegisterColumnType(DbType.String, 1073741823, "NTEXT COLLATE TSQLTEXT");
            RegisterColumnType(DbType.AnsiString, "VARCHAR(255) COLLATE TSQLTEXT");
            RegisterColumnType(DbType.AnsiString, 8000, "VARCHAR($l) COLLATE TSQLTEXT");
            RegisterColumnType(DbType.AnsiString, 2147483647, "TEXT COLLATE TSQLTEXT");
            RegisterColumnType(DbType.Decimal, "DECIMAL REAL");
            RegisterColumnType(DbType.Decimal, 29, "DECIMAL REAL");
            RegisterColumnType(DbType.Currency, "DECIMAL REAL");
            RegisterColumnType(DbType.Double, "FLOAT");
            RegisterColumnType(DbType.DateTime, "DATETIME COLLATE TSQLDATE");
            RegisterColumnType(DbType.Date, "DATE COLLATE TSQLDATE");
            RegisterColumnType(DbType.Boolean, "BIT");
            RegisterColumnType(DbType.Guid, "UNIQUEIDENTIFIER COLLATE NOCASE");
            RegisterColumnType(DbType.Int64, "BIGINT");
            RegisterColumnType(DbType.Int32, "INT");
            RegisterColumnType(DbType.Int16, "SMALLINT");
            RegisterColumnType(DbType.Byte, "TINYINT");
        }

        protected override void RegisterFunctions()
        {
            base.RegisterFunctions();
            RegisterFunction("isnull", new StandardSQLFunction("ifnull"));
            RegisterFunction("getdate", new NoArgSQLFunction("getdate", NHibernateUtil.DateTime, true));
            RegisterFunction("len", new StandardSQLFunction("len", NHibernateUtil.Int32));
            RegisterFunction("datediff", new StandardSQLFunction("datediff", NHibernateUtil.Int32));
        }

        public override string GetCastTypeName(SqlType sqlType)
        {
            string name = base.GetCastTypeName(sqlType);
            int collate = name.IndexOf(" COLLATE ", System.StringComparison.Ordinal);
            return collate < 0 ? name : name.Substring(0, collate);
        }
    }
}
