// Stand-in for SQL Server: SQL Server can't run on these machines, so this ADO.NET provider runs the
// site's T-SQL on SQLite (Mono.Data.Sqlite). Production uses System.Data.SqlClient instead.
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.IO;
using Mono.Data.Sqlite;

namespace SqlServerStandIn
{
    /// <summary>
    /// Connection over a SQLite file. "Data Source=|DataDirectory|Database.db": |DataDirectory| is
    /// ASP.NET's App_Data folder (or the current directory). A database with no tables yet is
    /// created from the T-SQL script Database.sql found beside the database file.
    /// </summary>
    public sealed class StandInConnection : DbConnection
    {
        static readonly object SchemaLock = new object();
        static readonly HashSet<string> SchemaChecked = new HashSet<string>();
        string connectionString = "";
        string file = "";
        SqliteConnection inner;

        static StandInConnection() { PassphraseFunctions.Register(); }

        public StandInConnection() { }
        public StandInConnection(string connectionString) { ConnectionString = connectionString; }

        internal SqliteConnection Inner { get { return inner; } }

        public override string ConnectionString
        {
            get { return connectionString; }
            set
            {
                if (State != ConnectionState.Closed) throw new InvalidOperationException("The connection is open.");
                connectionString = value ?? "";
            }
        }

        /// <summary>
        /// Always "main" here, whatever the connection string names; SqlConnection gives the name
        /// of its current database.
        /// </summary>
        public override string Database { get { return "main"; } }
        public override string DataSource { get { return file; } }
        /// <summary>
        /// Gives "" while the connection is closed, where SqlConnection throws
        /// InvalidOperationException.
        /// </summary>
        public override string ServerVersion { get { return inner != null ? inner.ServerVersion : ""; } }
        public override ConnectionState State { get { return inner != null ? inner.State : ConnectionState.Closed; } }

        /// <summary>
        /// Always throws here; SqlConnection switches to the named database.
        /// </summary>
        public override void ChangeDatabase(string databaseName) { throw new NotSupportedException("ChangeDatabase"); }

        public override void Open()
        {
            if (State == ConnectionState.Open) throw new InvalidOperationException("The connection is already open.");
            var builder = new DbConnectionStringBuilder { ConnectionString = connectionString };
            object value;
            string source = builder.TryGetValue("Data Source", out value) ? Convert.ToString(value) : "";
            if (source.StartsWith("|DataDirectory|", StringComparison.OrdinalIgnoreCase))
            {
                string dir = AppDomain.CurrentDomain.GetData("DataDirectory") as string;
                if (string.IsNullOrEmpty(dir)) dir = Directory.GetCurrentDirectory();
                source = Path.Combine(dir, source.Substring("|DataDirectory|".Length).TrimStart('/', '\\'));
            }
            if (source == "") throw new InvalidOperationException("The connection string has no Data Source.");
            file = source == ":memory:" ? source : Path.GetFullPath(source);
            builder["Data Source"] = file;
            inner = new SqliteConnection(builder.ConnectionString);
            inner.Open();
            // Opening can also create tables from a script, which SqlConnection.Open never does.
            if (file != ":memory:") CreateSchemaIfEmpty();
        }

        // Runs Database.sql (beside the database file) when the database has no tables yet; each file
        // is checked once a process, not on every open.
        void CreateSchemaIfEmpty()
        {
            lock (SchemaLock)
            {
                if (SchemaChecked.Contains(file)) return;
                using (var count = new SqliteCommand("SELECT COUNT(*) FROM sqlite_master WHERE type = 'table'", inner))
                    if (Convert.ToInt64(count.ExecuteScalar()) > 0) { SchemaChecked.Add(file); return; }
                string script = Path.Combine(Path.GetDirectoryName(file), "Database.sql");
                if (!File.Exists(script)) return;
                using (var tx = inner.BeginTransaction())
                {
                    foreach (string sql in TSqlTranslator.Translate(File.ReadAllText(script)))
                        using (var cmd = new SqliteCommand(sql, inner, tx)) cmd.ExecuteNonQuery();
                    tx.Commit();
                }
                SchemaChecked.Add(file);
            }
        }

        public override void Close()
        {
            if (inner != null) inner.Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && inner != null) { inner.Dispose(); inner = null; }
            base.Dispose(disposing);
        }

        protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel)
        {
            if (State != ConnectionState.Open) throw new InvalidOperationException("The connection is not open.");
            // The isolation level asked for is ignored; SqlConnection starts the transaction at
            // that level.
            return new StandInTransaction(this, inner.BeginTransaction());
        }

        protected override DbCommand CreateDbCommand() { return new StandInCommand { Connection = this }; }
    }

    /// <summary>Transaction wrapper, so that Transaction.Connection is the stand-in connection.</summary>
    public sealed class StandInTransaction : DbTransaction
    {
        readonly StandInConnection connection;
        internal readonly SqliteTransaction Inner;

        internal StandInTransaction(StandInConnection connection, SqliteTransaction inner)
        {
            this.connection = connection;
            Inner = inner;
        }

        protected override DbConnection DbConnection { get { return connection; } }
        public override IsolationLevel IsolationLevel { get { return Inner.IsolationLevel; } }
        public override void Commit() { Inner.Commit(); }
        public override void Rollback() { Inner.Rollback(); }

        protected override void Dispose(bool disposing)
        {
            if (disposing) Inner.Dispose();
            base.Dispose(disposing);
        }
    }
}
