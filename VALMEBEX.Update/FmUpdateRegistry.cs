/*
 * Configures the StructureMap container for the updater: each For<>().Use<>() line sets the
 * concrete class built when that interface is requested, and other classes get these collaborators
 * through their constructors. Entries marked Singleton, such as the application server, progress
 * logger, progress model and schema migrator, give one shared instance for the container's life,
 * so any state they hold is seen by every class that depends on them. The block also registers all
 * prerequisite checks found in this assembly and sets up database schema migration for the FM
 * database.
 */
using VALMEBEX.Update.Common.Framework;
using VALMEBEX.Update.Common.Framework.Logging;
using VALMEBEX.Update.Common.Framework.Models;
using VALMEBEX.Update.Common.Framework.Repositories;
using VALMEBEX.Update.Common.Framework.SchemaMigration;
using VALMEBEX.Update.Common.Repositories;
using VALMEBEX.Update.Common.Utilities;
using VALMEBEX.Update.DatabaseMigration;
using VALMEBEX.Update.Extensions;
using VALMEBEX.Update.Meta.MetaRepositories;
using VALMEBEX.Update.Meta.MetaRepositories.Impl;
using VALMEBEX.Update.Models;
using VALMEBEX.Update.Prerequisites;
using VALMEBEX.Update.Repositories;
using VALMEBEX.Update.Repositories.Impl;
using VALMEBEX.Update.Utilities;
using StructureMap.Configuration.DSL;

namespace VALMEBEX.Update
{
  public class FmUpdateRegistry : Registry
  {
    public FmUpdateRegistry()
    {
      For<IDataContextProvider>().Use<DataContextProvider>();
      For<IFmClientFolderRepository>().Use<FmClientFolderRepository>();
      For<IProgressLogRepository>().Use<ProgressLogRepository>();
      For<IDataContextProvider<FmUpdateDataContext>>().Use<DataContextProvider>();
      // The same class is registered for both configuration interfaces, neither as a singleton.
      For<ISystemConfigurationRepository>().Use<UpdaterSystemConfigurationRepository>();
      For<IUpdaterSystemConfigurationRepository>().Use<UpdaterSystemConfigurationRepository>();
      For<IUpdaterStatisticsRepository>().Use<UpdaterStatisticsRepository>();
      // One shared application server object, so the preparer that stops the server and the
      // updater that restarts it act on the same instance.
      For<IApplicationServer>().Singleton().Use<ApplicationServer>();
      For<ICheckDownloadedVersion>().Use<CheckDownloadedFmVersion>();
      For<ICheckCurrentVersion>().Use<CheckCurrentFmVersion>();
      For<IUpdater>().Use<Updater>();
      For<ICheckPrerequisites>().Use<CheckPrerequisites>();
      For<IUpdatePreparer>().Use<UpdatePreparer>();
      For<IDirectoryBackupManager>().Use<DirectoryBackupManager>();
      For<IInstallUpdate>().Use<InstallUpdate>();
      For<IFmServerRepository>().Use<FmServerRepository>();
      For<IDatabaseBackupManager>().Use<DatabaseBackupManager>();
      For<IExtensionsRepository>().Use<ExtensionsRepository>();
      For<IRestoreClientFiles>().Use<RestoreClientFiles>();
      For<IRestoreAppserverFiles>().Use<RestoreAppserverFiles>(); 
      For<IEventLogListener>().Use<EventLogListener>();
      For<IProgressLogger>().Singleton().Use<ProgressLogger>();
      For<IUpdateRollbackHandler>().Use<UpdateRollbackHandler>();
      For<IActiveNotificationSender>().Use<ActiveNotificationSender>();
      For<IRunFmExtensions>().Use<RunFmExtensions>();
      For<IExtensionsManager>().Use<ExtensionsManager>();
      For<IExtensionsLogger>().Singleton().Use<Common.Framework.Logging.ExtensionsLogger>();
      ForSingletonOf<IScheduleManager>().Use<ScheduleManager>();

      For<IStatusModel>().Use<StatusModel>();
      // Singleton, so the progress reported by Updater and UpdatePreparer reaches one model.
      For<IProgressModel>().Singleton().Use<ProgressModel>();
      For<ISettingsModel>().Use<SettingsModel>();
      For<IAdvancedSettingsModel>().Use<AdvancedSettingsModel>();
      // The advanced settings also edit the meta updater's sites, kept in its own database.
      For<IMetaUpdaterSystemConfigurationRepository>().Use<MetaUpdaterSystemConfigurationRepository>();
      For<IDataContextProvider<FmUpdateMetaDataContext>>().Use<MetaDataContextProvider>();

      Scan(x =>
      {
        x.TheCallingAssembly();
        // Adds every concrete IPrerequisite in this assembly, so a new prerequisite class is
        // registered without listing it here.
        x.AddAllTypesOf<IPrerequisite>();
      });

      For<IDatabaseSchemaMigrator>().Singleton().Use<DatabaseSchemaMigrator<FmUpdateDataContext>>();
      For<IDatabaseSchemaVersionRepository>().Use<DatabaseSchemaVersionRepository>();
      For<IDatabaseSchemaMigrationTaskRunner>().Use<DatabaseSchemaMigrationTaskRunner>();
      // Built by a lambda because the constructor needs the container's service locator plus the
      // FM target database value.
      For<IDatabaseSchemaRequirementsProvider>().Singleton().Use(ctx => new DatabaseSchemaRequirementsProvider(ctx.GetInstance<IServiceLocator>(), TargetDatabases.FM));
      // Two providers are added under one interface: one for migrations written in code and one
      // for SQL scripts. Both read the assembly that holds this registry.
      For<IDatabaseSchemaMigrationTaskProvider>().Singleton().AddInstances(x =>
      {
        x.ConstructedBy(c => new CodeBasedDatabaseSchemaMigrationTaskProvider(GetType().Assembly, c.GetInstance<IServiceLocator>(), TargetDatabases.FM));
        // The pattern selects script names that carry a version number. For example,
        // SchemaVersion12.sql matches and captures 12. Because of the star, the capture may also
        // be empty, as in SchemaVersion.sql.
        x.ConstructedBy(c => new SqlScriptDatabaseSchemaMigrationTaskProvider(GetType().Assembly, @"SchemaVersion([0-9]*)\.sql", TargetDatabases.FM));
      });
    }
  }
}
