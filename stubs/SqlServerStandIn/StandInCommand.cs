// Stand-in for SQL Server: SQL Server can't run on these machines, so this ADO.NET provider runs the
// site's T-SQL on SQLite (Mono.Data.Sqlite). Production uses System.Data.SqlClient instead.
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using Mono.Data.Sqlite;

namespace SqlServerStandIn
{
    /// <summary>
    /// Command whose T-SQL CommandText is translated to SQLite when it runs. A batch of several
    /// statements runs one statement at a time on the same connection, each with all parameters.
    /// </summary>
    public sealed class StandInCommand : DbCommand
    {
        readonly SqliteCommand parameterHolder = new SqliteCommand();
        StandInConnection connection;
        StandInTransaction transaction;

        public override string CommandText { get; set; } = "";
        public override int CommandTimeout { get; set; } = 30;
        public override CommandType CommandType { get; set; } = CommandType.Text;
        public override bool DesignTimeVisible { get; set; }
        public override UpdateRowSource UpdatedRowSource { get; set; }

        protected override DbConnection DbConnection
        {
            get { return connection; }
            set { connection = (StandInConnection)value; }
        }

        protected override DbTransaction DbTransaction
        {
            get { return transaction; }
            set { transaction = (StandInTransaction)value; }
        }

        protected override DbParameterCollection DbParameterCollection { get { return parameterHolder.Parameters; } }
        protected override DbParameter CreateDbParameter() { return new SqliteParameter(); }
        public override void Cancel() { }
        public override void Prepare() { }

        List<string> Statements()
        {
            if (connection == null || connection.State != ConnectionState.Open)
                throw new InvalidOperationException("The command needs an open connection.");
            if (CommandType != CommandType.Text)
                throw new NotSupportedException("Only CommandType.Text is supported by the SQL Server stand-in.");
            return TSqlTranslator.Translate(CommandText);
        }

        SqliteCommand Make(string sql)
        {
            var cmd = new SqliteCommand(sql, connection.Inner) { CommandTimeout = CommandTimeout };
            if (transaction != null) cmd.Transaction = transaction.Inner;
            foreach (SqliteParameter p in parameterHolder.Parameters)
                cmd.Parameters.Add((SqliteParameter)((ICloneable)p).Clone());
            return cmd;
        }

        /// <summary>Sum of the rows changed by the statements that change rows; -1 if none does.</summary>
        public override int ExecuteNonQuery()
        {
            int total = -1;
            foreach (string sql in Statements())
                using (var cmd = Make(sql))
                using (var reader = cmd.ExecuteReader())
                    if (reader.FieldCount == 0 && reader.RecordsAffected >= 0)
                        total = Math.Max(total, 0) + reader.RecordsAffected;
            return total;
        }

        /// <summary>First column of the first row of the last statement that returns rows.</summary>
        public override object ExecuteScalar()
        {
            object result = null;
            foreach (string sql in Statements())
                using (var cmd = Make(sql))
                using (var reader = cmd.ExecuteReader())
                    if (reader.FieldCount > 0)
                        result = reader.Read() ? reader.GetValue(0) : null;
            return result;
        }

        /// <summary>Runs the earlier statements, then returns the reader of the last one.</summary>
        protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior)
        {
            List<string> statements = Statements();
            if (statements.Count == 0) statements.Add("SELECT NULL WHERE 0");
            for (int i = 0; i < statements.Count - 1; i++)
                using (var cmd = Make(statements[i])) cmd.ExecuteNonQuery();
            return Make(statements[statements.Count - 1]).ExecuteReader(behavior);
        }
    }
}
