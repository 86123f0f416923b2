/*
 * Computes one target database's required schema version as the highest task version among the
 * registered providers for that database.
 */
using System.Linq;

namespace VALMEBEX.Update.Common.Framework.SchemaMigration
{
    public class DatabaseSchemaRequirementsProvider : IDatabaseSchemaRequirementsProvider
    {
        private readonly IServiceLocator serviceLocator;
        private readonly TargetDatabases targetDatabase;

        public DatabaseSchemaRequirementsProvider(IServiceLocator serviceLocator, TargetDatabases targetDatabase)
        {
            this.serviceLocator = serviceLocator;
            this.targetDatabase = targetDatabase;
        }

        public int GetRequiredSchemaVersion()
        {
            // Every registered provider is asked and then filtered by target database; tasks at
            // versions 1, 2 and 5 give 5. DefaultIfEmpty(0) stops Max from throwing when no task
            // matches.
            return serviceLocator.GetAll<IDatabaseSchemaMigrationTaskProvider>()
                .Where(provider => provider.TargetDatabase == targetDatabase)
                .SelectMany(provider => provider.GetTasks())
                .Select(task => task.Version)
                .DefaultIfEmpty(0)
                .Max();
        }
    }
}
