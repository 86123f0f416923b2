/*
 * Reads, writes and logs the database schema version, which is stored as text in the
 * SystemConfiguration row whose Id is SchemaVersionKey. GetSchemaVersion opens its own connection.
 * SetSchemaVersion runs on the connection and transaction the caller passes in, so the version
 * change commits or rolls back with the caller's work. LogSchemaUpdate appends to SchemaUpdateLogs
 * through a separate new data context.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Data.SqlServerCe;
using VALMEBEX.Update.Common.Framework;
using VALMEBEX.Update.Common.Framework.Logging;
using VALMEBEX.Update.Common.Framework.Repositories;
using VALMEBEX.Update.Common.Repositories;
using VALMEBEX.Update.Repositories.Impl;

namespace VALMEBEX.Update.Repositories
{
    internal class DatabaseSchemaVersionRepository : IDatabaseSchemaVersionRepository
    {
        #region Declarations

        /// <summary>
        /// Id of the SystemConfiguration row used both to read and to update the version; the row
        /// must already exist, because SetSchemaVersion only updates it.
        /// </summary>
        private const string SchemaVersionKey = "System.DatabaseSchemaVersion";
        private readonly IDataContextProvider<FmUpdateDataContext> dataContextProvider;
        private readonly IClock clock;

        #endregion

        #region Constructor

        public DatabaseSchemaVersionRepository(IDataContextProvider dataContextProvider, IClock clock)
        {
            this.dataContextProvider = dataContextProvider;
            this.clock = clock;
        }

        #endregion

        #region Methods

        public int GetSchemaVersion()
        {
            // Stays 0 when no row matches, so an absent key reads as version 0.
            var version = 0;
            using(var dbconnection = dataContextProvider.GetDatabaseConnection())
            {
                using(var command = new SqlCeCommand("select * from SystemConfiguration where Id=@Id", dbconnection as SqlCeConnection))
                {
                    command.Parameters.Add("@Id", SqlDbType.NVarChar, 100).Value = SchemaVersionKey;

                    var reader = command.ExecuteReader();
                    // Only the first matching row is read; Value is text, so int.Parse throws
                    // FormatException if it does not hold an integer.
                    if(reader.Read())
                        version = int.Parse(reader.GetString(reader.GetOrdinal("Value")));

                }
            }
            return version;
        }

        public void SetSchemaVersion(int version, IDbConnection connection, IDbTransaction tx)
        {
            using(var command = new SqlCeCommand("update SystemConfiguration set Value=@Value where Id=@Id", connection as SqlCeConnection))
            {
                var parameter1 = command.Parameters.Add("@Id", SqlDbType.NVarChar, 100);
                var parameter2 = command.Parameters.Add("@Value", SqlDbType.NVarChar, 4000);

                parameter1.Value = SchemaVersionKey;
                parameter2.Value = version.ToString();

                // Enlists the update in the caller's transaction, so it takes effect only when the
                // caller commits.
                command.Transaction = tx as SqlCeTransaction;

                // Exactly one row must change; zero means the key row is missing, and that is
                // raised as an exception instead of inserting the row.
                if(command.ExecuteNonQuery() != 1)
                    throw new InvalidOperationException("Schema version property is not defined in the database.");
            }
        }

        public void LogSchemaUpdate(int version, bool successful)
        {
            var versionParam = new SqlCeParameter("@Version", SqlDbType.Int);
            var dateparam = new SqlCeParameter("@Date", SqlDbType.DateTime);
            var successfulParam = new SqlCeParameter("@Successful", SqlDbType.Bit); 

            versionParam.Value = version;
            dateparam.Value = clock.Now;
            successfulParam.Value = successful;

            using (var db = dataContextProvider.GetNewDataContext())
            {
                // Runs on its own new data context and is not part of any caller transaction; any
                // count other than one inserted row throws.
                if(db.ExecuteStoreCommand(
                    "insert into SchemaUpdateLogs([version],[date],[successful]) values (@Version, @Date, @Successful)",
                    versionParam, dateparam, successfulParam) != 1)
                    throw new InvalidOperationException("Logging Schema version update failed.");
            }
        }

        #endregion
    }
}
