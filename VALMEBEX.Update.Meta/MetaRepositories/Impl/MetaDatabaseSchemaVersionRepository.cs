/*
 * Reads and writes the meta database's schema version with plain SQL Server Compact commands
 * instead of the data context, and logs each attempt with the injected clock's time.
 * GetSchemaVersion and LogSchemaUpdate open their own connections from the provider.
 * SetSchemaVersion works on the caller's connection and transaction, so the version change commits
 * or rolls back together with the migration step that caused it.
 */
namespace VALMEBEX.Update.Meta.MetaRepositories.Impl
{
    using System;
    using System.Data;
    using System.Data.SqlServerCe;
    using Common.Framework;
    using Common.Framework.Repositories;
    using Common.Framework.SchemaMigration;

    /// <summary>
    /// The meta database's schema version, stored as text in the MetaUpdaterConfiguration row
    /// System.DatabaseSchemaVersion; each schema update attempt is logged in SchemaUpdateLogs.
    /// </summary>
    public class MetaDatabaseSchemaVersionRepository : IDatabaseSchemaVersionRepository
    {
        /// <summary>
        /// The Id of the row that holds the version; both the read and the update select it.
        /// </summary>
        private const string SchemaVersionKey = "System.DatabaseSchemaVersion";
        private readonly IDataContextProvider<FmUpdateMetaDataContext> dataContextProvider;
        private readonly IClock clock;

        public MetaDatabaseSchemaVersionRepository(IDataContextProvider<FmUpdateMetaDataContext> dataContextProvider, IClock clock)
        {
            this.dataContextProvider = dataContextProvider;
            this.clock = clock;
        }

        /// <summary>
        /// Returns 0 when the row is missing.
        /// </summary>
        public int GetSchemaVersion()
        {
            using (var connection = dataContextProvider.GetDatabaseConnection())
            using (var command = new SqlCeCommand("select Value from MetaUpdaterConfiguration where Id=@Id", (SqlCeConnection)connection))
            {
                command.Parameters.Add("@Id", SqlDbType.NVarChar, 100).Value = SchemaVersionKey;
                var value = command.ExecuteScalar();
                // ExecuteScalar gives null when no row matches, which reads as version 0;
                // otherwise the stored text is parsed, e.g. "3" gives 3.
                return value == null ? 0 : int.Parse((string)value);
            }
        }

        /// <summary>
        /// Runs on the caller's connection and transaction; the row must exist.
        /// </summary>
        public void SetSchemaVersion(int version, IDbConnection connection, IDbTransaction tx)
        {
            using (var command = new SqlCeCommand("update MetaUpdaterConfiguration set Value=@Value where Id=@Id", (SqlCeConnection)connection))
            {
                command.Parameters.Add("@Id", SqlDbType.NVarChar, 100).Value = SchemaVersionKey;
                // Stored as text, e.g. version 12 becomes "12", which GetSchemaVersion parses
                // back.
                command.Parameters.Add("@Value", SqlDbType.NVarChar, 4000).Value = version.ToString();
                // Enlists the update in the caller's transaction, so it rolls back with the rest
                // of that step.
                command.Transaction = (SqlCeTransaction)tx;
                // Exactly one row must change; zero means the key row was never seeded, and the
                // throw leaves the rollback to the caller.
                if (command.ExecuteNonQuery() != 1)
                    throw new InvalidOperationException("Schema version property is not defined in the database.");
            }
        }

        /// <summary>
        /// Uses its own connection with no transaction, so the log row is kept even when a
        /// migration's transaction rolls back.
        /// </summary>
        public void LogSchemaUpdate(int version, bool successful)
        {
            using (var connection = dataContextProvider.GetDatabaseConnection())
            using (var command = new SqlCeCommand("insert into SchemaUpdateLogs([version],[date],[successful]) values (@Version, @Date, @Successful)", (SqlCeConnection)connection))
            {
                command.Parameters.Add("@Version", SqlDbType.Int).Value = version;
                // Takes the time from IClock, not from DateTime directly.
                command.Parameters.Add("@Date", SqlDbType.DateTime).Value = clock.Now;
                command.Parameters.Add("@Successful", SqlDbType.Bit).Value = successful;
                command.ExecuteNonQuery();
            }
        }
    }
}
