/*
 * Picks the schema migration task providers for the Meta database out of everything the service
 * locator holds, and hands them to the inherited migration runner through its provider hook.
 */
namespace VALMEBEX.Update.Meta.DatabaseMigration
{
    using System.Collections.Generic;
    using System.Linq;
    using Common.Framework;
    using Common.Framework.SchemaMigration;

    public class DatabaseSchemaMigrationTaskRunner : MigrationTaskRunner, IDatabaseSchemaMigrationTaskRunner
    {
        private readonly IServiceLocator serviceLocator;

        public DatabaseSchemaMigrationTaskRunner(IServiceLocator serviceLocator)
        {
            this.serviceLocator = serviceLocator;
        }

        /// <summary>
        /// GetAll runs at once, but each provider's TargetDatabase is checked only when the result
        /// is enumerated.
        /// </summary>
        protected override IEnumerable<IMigrationTaskProvider> GetAllProviders()
        {
            // Only execute database providers
            return this.serviceLocator.GetAll<IDatabaseSchemaMigrationTaskProvider>()
                .Where(provider => provider.TargetDatabase == TargetDatabases.Meta);
        }
    }
}
