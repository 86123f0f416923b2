namespace VALMEBEX.Update.Meta
{
    using Common.Framework;
    using Common.Framework.Logging;
    using Common.Framework.Repositories;
    using Common.Framework.SchemaMigration;
    using Common.Utilities;
    using DatabaseMigration;
    using MetaRepositories;
    using MetaRepositories.Impl;
    using StructureMap.Configuration.DSL;
    using Utilities;

    /// <summary>
    /// StructureMap wiring for the meta updater. It shares the container with the updater, so what
    /// differs for the meta database (the download client's configuration; the migrator's runner,
    /// version repository and requirements) is built here instead of taking the shared interfaces,
    /// which the updater registers for its own database.
    /// </summary>
    public class MetaUpdateRegistry : Registry
    {
        public MetaUpdateRegistry()
        {
            // The download client reads its sites from the meta updater's configuration, not from
            // the shared ISystemConfigurationRepository, which is the updater's.
            For<IMetaUpdater>().Use<MetaUpdater>().Ctor<IDownloadClient>().Is(ctx => new DownloadClient(
                ctx.GetInstance<IMetaUpdaterSystemConfigurationRepository>(), ctx.GetInstance<IFtpClient>(), ctx.GetInstance<IHttpClient>(), ctx.GetInstance<ILog>()));
            For<IInstallNewUpdater>().Use<InstallNewUpdater>();
            For<IMetaUpdaterSystemConfigurationRepository>().Use<MetaUpdaterSystemConfigurationRepository>();
            For<IDataContextProvider<FmUpdateMetaDataContext>>().Use<MetaDataContextProvider>();

            For<DatabaseSchemaMigrator<FmUpdateMetaDataContext>>().Use(ctx => new DatabaseSchemaMigrator<FmUpdateMetaDataContext>(
                ctx.GetInstance<IDataContextProvider<FmUpdateMetaDataContext>>(),
                ctx.GetInstance<MetaDatabaseSchemaVersionRepository>(),
                new DatabaseSchemaMigrationTaskRunner(ctx.GetInstance<IServiceLocator>()),
                new DatabaseSchemaRequirementsProvider(ctx.GetInstance<IServiceLocator>(), TargetDatabases.Meta),
                ctx.GetInstance<ILog>()));
            For<IDatabaseSchemaMigrationTaskProvider>().Singleton().AddInstances(x =>
            {
                x.ConstructedBy(c => new CodeBasedDatabaseSchemaMigrationTaskProvider(GetType().Assembly, c.GetInstance<IServiceLocator>(), TargetDatabases.Meta));
                x.ConstructedBy(c => new SqlScriptDatabaseSchemaMigrationTaskProvider(GetType().Assembly, @"SchemaVersion([0-9]*)\.sql", TargetDatabases.Meta));
            });
        }
    }
}
