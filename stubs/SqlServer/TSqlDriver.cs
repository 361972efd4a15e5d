// Stand-in for SQL Server: an NHibernate driver over Microsoft.Data.Sqlite. Its connection and
// command wrappers rewrite the T-SQL that XManager sends (TSqlRewriter), register the T-SQL
// functions on each opened connection (TSqlFunctions) and read results by their declared
// column types (TSqlDataReader), so the project's SQL runs on a SQLite database file.
using System.Data.Common;
using NHibernate.Driver;

namespace XManager.Stubs.SqlServer
{
    /// <summary>
    /// NHibernate driver: SQLite underneath, T-SQL on top.
    /// </summary>
    public class TSqlDriver : DriverBase
    {
        public override DbConnection CreateConnection()
        {
            return new TSqlConnection();
        }

        public override DbCommand CreateCommand()
        {
            return new TSqlCommand();
        }

        public override bool UseNamedPrefixInSql
        {
            get { return true; }
        }

        public override bool UseNamedPrefixInParameter
        {
            get { return true; }
        }

        public override string NamedPrefix
        {
            get { return "@"; }
        }

        public override bool SupportsMultipleOpenReaders
        {
            get { return false; }
        }

        public override bool SupportsMultipleQueries
        {
            get { return false; }
        }

        public override bool SupportsNullEnlistment
        {
            get { return false; }
        }
    }
}
