// Stand-in for SQL Server Compact 4.0's SqlCeConnection (stubs/SqlServerCe): a connection to the
// database file, handed to a System.Data.SQLite connection.
using System.Collections.Generic;
using System.Data.Common;
using System.Data.SQLite;

namespace System.Data.SqlServerCe
{
    public sealed class SqlCeConnection : DbConnection
    {
        internal readonly SQLiteConnection Inner = new SQLiteConnection();
        private readonly List<DbDataReader> readers = new List<DbDataReader>();

        public SqlCeConnection()
        {
        }

        public SqlCeConnection(string connectionString)
        {
            ConnectionString = connectionString;
        }

        public override string ConnectionString
        {
            get { return Inner.ConnectionString; }
            set { Inner.ConnectionString = value; }
        }

        public override string Database
        {
            get { return Inner.Database; }
        }

        public override string DataSource
        {
            get { return Inner.DataSource; }
        }

        /// <summary>
        /// This gives SQLite's version string, not a SQL Server Compact version.
        /// </summary>
        public override string ServerVersion
        {
            get { return Inner.ServerVersion; }
        }

        public override ConnectionState State
        {
            get { return Inner.State; }
        }

        protected override DbProviderFactory DbProviderFactory
        {
            get { return SqlCeProviderFactory.Instance; }
        }

        public override void Open()
        {
            Inner.Open();
        }

        /// <summary>
        /// As with SQL Server Compact, closing the connection closes its readers, so no SQLite
        /// statement keeps the file locked.
        /// </summary>
        public override void Close()
        {
            readers.ForEach(reader => reader.Close());
            readers.Clear();
            Inner.Close();
        }

        internal DbDataReader Track(DbDataReader reader)
        {
            readers.RemoveAll(x => x.IsClosed);
            readers.Add(reader);
            return reader;
        }

        public override void ChangeDatabase(string databaseName)
        {
            Inner.ChangeDatabase(databaseName);
        }

        protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel)
        {
            return new SqlCeTransaction(this, isolationLevel == IsolationLevel.Unspecified
                ? Inner.BeginTransaction()
                : Inner.BeginTransaction(isolationLevel));
        }

        public new SqlCeCommand CreateCommand()
        {
            return new SqlCeCommand(null, this);
        }

        protected override DbCommand CreateDbCommand()
        {
            return CreateCommand();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                Close();
                Inner.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
