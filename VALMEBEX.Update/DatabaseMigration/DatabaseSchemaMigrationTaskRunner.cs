namespace VALMEBEX.Update.DatabaseMigration
{
    using System.Collections.Generic;
    using System.Linq;
    using Common.Framework;
    using Common.Framework.SchemaMigration;

    /// <summary>
    /// Runs schema migrations for the FM updater's own database only, leaving the migrations of
    /// other target databases to other runners.
    /// </summary>
    public class DatabaseSchemaMigrationTaskRunner : MigrationTaskRunner, IDatabaseSchemaMigrationTaskRunner
    {
        private readonly IServiceLocator serviceLocator;

        public DatabaseSchemaMigrationTaskRunner(IServiceLocator serviceLocator)
        {
            this.serviceLocator = serviceLocator;
        }

        protected override IEnumerable<IMigrationTaskProvider> GetAllProviders()
        {
            return this.serviceLocator.GetAll<IDatabaseSchemaMigrationTaskProvider>()
                .Where(provider => provider.TargetDatabase == TargetDatabases.FM);
        }
    }
}
