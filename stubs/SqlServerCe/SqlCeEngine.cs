// Stand-in for SQL Server Compact 4.0's SqlCeEngine (stubs/SqlServerCe): creates the database file,
// an empty SQLite database.
using System.Data.Common;
using System.Data.SQLite;

namespace System.Data.SqlServerCe
{
    public sealed class SqlCeEngine
    {
        private readonly string connectionString;

        public SqlCeEngine(string connectionString)
        {
            this.connectionString = connectionString;
        }

        public void CreateDatabase()
        {
            var builder = new DbConnectionStringBuilder { ConnectionString = connectionString };
            SQLiteConnection.CreateFile((string)builder["Data Source"]);
        }
    }
}
