// Stand-in for SQL Server: SQL Server can't run on these machines, so this ADO.NET provider runs the
// site's T-SQL on SQLite (Mono.Data.Sqlite). Production uses System.Data.SqlClient instead.
using System.Data.Common;
using Mono.Data.Sqlite;

namespace SqlServerStandIn
{
    /// <summary>Provider factory, registered in web.config under system.data/DbProviderFactories.</summary>
    public sealed class StandInFactory : DbProviderFactory
    {
        public static readonly StandInFactory Instance = new StandInFactory();

        public override DbConnection CreateConnection() { return new StandInConnection(); }
        public override DbCommand CreateCommand() { return new StandInCommand(); }
        public override DbDataAdapter CreateDataAdapter() { return new StandInDataAdapter(); }
        public override DbParameter CreateParameter() { return new SqliteParameter(); }
        public override DbConnectionStringBuilder CreateConnectionStringBuilder() { return new DbConnectionStringBuilder(); }
    }

    /// <summary>Data adapter: DbDataAdapter does the work through SelectCommand.ExecuteReader.</summary>
    public sealed class StandInDataAdapter : DbDataAdapter
    {
        public StandInDataAdapter() { }
        public StandInDataAdapter(DbCommand selectCommand) { SelectCommand = selectCommand; }
    }
}
