using System;
using System.Data.Objects;
using VALMEBEX.Update.Common.Framework.Logging;
using VALMEBEX.Update.Common.Framework.Repositories;

namespace VALMEBEX.Update.Common.Framework.SchemaMigration
{
    /// <summary>
    /// Runs each task from the stored version up to the required one in its own transaction,
    /// together with storing its version, and logs every attempt. A failed task is rolled back,
    /// traced and rethrown; the steps before it stay.
    /// </summary>
    public class DatabaseSchemaMigrator<T> : IDatabaseSchemaMigrator where T : ObjectContext
    {
        private readonly IDataContextProvider<T> dataContextProvider;
        private readonly IDatabaseSchemaVersionRepository versionRepository;
        private readonly IDatabaseSchemaMigrationTaskRunner taskRunner;
        private readonly IDatabaseSchemaRequirementsProvider requirementsProvider;
        private readonly ILog log;

        public DatabaseSchemaMigrator(IDataContextProvider<T> dataContextProvider, IDatabaseSchemaVersionRepository versionRepository,
            IDatabaseSchemaMigrationTaskRunner taskRunner, IDatabaseSchemaRequirementsProvider requirementsProvider, ILog log)
        {
            this.dataContextProvider = dataContextProvider;
            this.versionRepository = versionRepository;
            this.taskRunner = taskRunner;
            this.requirementsProvider = requirementsProvider;
            this.log = log;
        }

        public void Migrate()
        {
            var currentVersion = versionRepository.GetSchemaVersion();
            foreach (var task in taskRunner.GetTasks(currentVersion, requirementsProvider.GetRequiredSchemaVersion()))
            {
                // The log row is written on its own connection, after this one is closed.
                Exception failure = null;
                using (var connection = dataContextProvider.GetDatabaseConnection())
                using (var transaction = connection.BeginTransaction())
                {
                    try
                    {
                        task.Execute(connection, transaction);
                        versionRepository.SetSchemaVersion(task.Version, connection, transaction);
                        transaction.Commit();
                    }
                    catch (Exception ex)
                    {
                        transaction.Rollback();
                        failure = ex;
                    }
                }

                versionRepository.LogSchemaUpdate(task.Version, failure == null);
                if (failure != null)
                {
                    log.Trace(new MigrationFailed(string.Format("{0} schema version {1}: {2}", typeof(T).Name, task.Version, failure)));
                    throw new InvalidOperationException(string.Format("Migrating {0} to schema version {1} failed.", typeof(T).Name, task.Version), failure);
                }
            }
        }
    }
}
