/*
 * Tests the FM and meta updaters' own databases, each test starting with both database files
 * deleted. StartFromNoFiles runs the meta plug-in's migrator first and then the FM one, and
 * returns the FM locator. The tests reach every repository and migrator through that FM locator.
 * Both database files on disk and the system configuration cache are shared by every test, so each
 * test calls StartFromNoFiles before anything else.
 */
using System;
using System.Data;
using System.IO;
using VALMEBEX.Update.Common;
using VALMEBEX.Update.Common.DataObjects;
using VALMEBEX.Update.Common.Framework;
using VALMEBEX.Update.Common.Framework.Logging;
using VALMEBEX.Update.Common.Framework.Repositories;
using VALMEBEX.Update.Common.Framework.SchemaMigration;
using VALMEBEX.Update.Common.Repositories;
using VALMEBEX.Update.Meta.MetaRepositories;
using VALMEBEX.Update.Meta.MetaRepositories.Impl;
using VALMEBEX.Update.Repositories;
using VALMEBEX.Update.Repositories.Impl;
using Xunit;

namespace VALMEBEX.Update.Tests
{
    /// <summary>
    /// The updaters' own databases (Database.sdf over the SQL Server Compact stand-in), each started
    /// from no file and reached through the containers as the plug-ins build them.
    /// </summary>
    public class DatabaseTests
    {
        /// <summary>
        /// Both databases use the same file name in different folders. Deleting these two paths is
        /// what gives each test its empty start.
        /// </summary>
        private static readonly string FmDatabase = Path.Combine(FileLocations.FmUpdateFolder, FileLocations.DatabaseFileName);
        private static readonly string MetaDatabase = Path.Combine(FileLocations.FmUpdateMetaFolder, FileLocations.DatabaseFileName);

        /// <summary>
        /// xUnit builds a new instance for every test, so this setup runs before each one.
        /// </summary>
        public DatabaseTests()
        {
            TestEnvironment.UseEventLog();
        }

        /// <summary>
        /// Both plug-ins loaded in the order the programs load them, each database migrated by its
        /// own migrator from no file.
        /// </summary>
        private static IServiceLocator StartFromNoFiles()
        {
            // File.Delete does nothing when the file is absent, so the very first run starts the
            // same way as later ones.
            File.Delete(FmDatabase);
            File.Delete(MetaDatabase);
            // The meta locator is used only to migrate its own database and is then dropped; only
            // the FM locator is returned.
            Meta.Initializer.Initialize().Get<DatabaseSchemaMigrator<FmUpdateMetaDataContext>>().Migrate();
            var locator = Initializer.Initialize();
            // Resolved from the container, this migrator creates and migrates only the FM file, as
            // the next test shows.
            locator.Get<IDatabaseSchemaMigrator>().Migrate();
            // The system configuration cache is static and outlives the deleted file; a write clears it.
            locator.Get<IUpdaterSystemConfigurationRepository>().SetLastSuccessfulUri(null);
            return locator;
        }

        [Fact]
        public void EachMigratorCreatesOnlyItsOwnDatabase()
        {
            // StartFromNoFiles leaves both files on disk. Deleting them again lets each migrator's
            // effect be seen on its own.
            var locator = StartFromNoFiles();
            File.Delete(FmDatabase);
            File.Delete(MetaDatabase);

            locator.Get<IDatabaseSchemaMigrator>().Migrate();
            Assert.True(File.Exists(FmDatabase));
            Assert.False(File.Exists(MetaDatabase));

            // The meta migrator can also be resolved through the FM locator, and it creates only
            // the meta file.
            locator.Get<DatabaseSchemaMigrator<FmUpdateMetaDataContext>>().Migrate();
            Assert.True(File.Exists(MetaDatabase));
            // The schema version this repository reports after these migrations from no file is 0.
            Assert.Equal(0, locator.Get<IDatabaseSchemaVersionRepository>().GetSchemaVersion());
        }

        /// <summary>
        /// The FM migrator with the two steps below: each step commits with its version, a failing
        /// step is rolled back, and the next run starts from the stored version.
        /// </summary>
        [Fact]
        public void MigrationStepsCommitWithTheirVersionAndAFailedStepRollsBack()
        {
            var locator = StartFromNoFiles();
            var versions = locator.Get<IDatabaseSchemaVersionRepository>();
            var provider = locator.Get<IDataContextProvider<FmUpdateDataContext>>();
            // The migrator is built by hand over the container's provider and version repository.
            // Its runner takes FM-target tasks from this test assembly, and its requirements ask
            // for version 2, so Step1 and Step2 are both due.
            var migrator = new DatabaseSchemaMigrator<FmUpdateDataContext>(provider, versions,
                new Runner(new CodeBasedDatabaseSchemaMigrationTaskProvider(GetType().Assembly, locator, TargetDatabases.FM)), new Requirements(), locator.Get<ILog>());

            // The first run commits Step1 and then fails in Step2. The second run starts from the
            // stored version 1, so only Step2 runs, and it fails again.
            Assert.Throws<InvalidOperationException>(() => migrator.Migrate());
            Assert.Throws<InvalidOperationException>(() => migrator.Migrate());

            // Version 1 is what Step1's commit left behind; neither failed Step2 stored version 2.
            Assert.Equal(1, versions.GetSchemaVersion());
            // The update log has one success row for version 1 and one failure row for each Step2
            // attempt, read in insertion order by rowid.
            Assert.Equal("1,True 2,False 2,False", Query(provider, "select Version, Successful from SchemaUpdateLogs order by rowid"));
            // Only Step1's row is left. Step2's insert was rolled back with its step, and Step1
            // ran only once because the second run started past it.
            Assert.Equal("Step1,done", Query(provider, "select Id, Value from UpdaterStatistics where Id like 'Step%'"));
        }

        /// <summary>
        /// Opens a new connection from the provider and joins the first two columns of each row as
        /// "a,b", with rows separated by spaces. A query with no rows gives an empty string.
        /// </summary>
        private static string Query(IDataContextProvider<FmUpdateDataContext> provider, string sql)
        {
            using (var connection = provider.GetDatabaseConnection())
            using (var command = connection.CreateCommand())
            {
                command.CommandText = sql;
                using (var reader = command.ExecuteReader())
                {
                    var rows = new System.Collections.Generic.List<string>();
                    while (reader.Read())
                    {
                        rows.Add(reader.GetValue(0) + "," + reader.GetValue(1));
                    }
                    return string.Join(" ", rows);
                }
            }
        }

        /// <summary>
        /// The version 1 step, found by the code-based task provider. Its insert commits together
        /// with its version.
        /// </summary>
        public class Step1 : IMigrationTask
        {
            public int Version { get { return 1; } }

            public void Execute(IDbConnection connection, IDbTransaction transaction)
            {
                Insert(connection, transaction, "Step1");
            }
        }

        /// <summary>
        /// The version 2 step. It inserts a row and then throws, so both the row and the version
        /// must disappear with the rollback.
        /// </summary>
        public class Step2 : IMigrationTask
        {
            public int Version { get { return 2; } }

            public void Execute(IDbConnection connection, IDbTransaction transaction)
            {
                Insert(connection, transaction, "Step2");
                throw new InvalidOperationException("step 2 fails");
            }
        }

        private static void Insert(IDbConnection connection, IDbTransaction transaction, string id)
        {
            using (var command = connection.CreateCommand())
            {
                // Putting the command in the step's transaction ties the insert to that step, so a
                // step that throws takes its insert back with it.
                command.Transaction = transaction;
                // The id goes in as a parameter, and every row gets the value 'done' that the test
                // queries for.
                command.CommandText = "insert into UpdaterStatistics (Id, Value) values (@id, 'done')";
                var parameter = command.CreateParameter();
                parameter.ParameterName = "@id";
                parameter.Value = id;
                command.Parameters.Add(parameter);
                command.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// A task runner limited to the single provider it is given.
        /// </summary>
        private class Runner : MigrationTaskRunner, IDatabaseSchemaMigrationTaskRunner
        {
            private readonly IMigrationTaskProvider provider;

            public Runner(IMigrationTaskProvider provider)
            {
                this.provider = provider;
            }

            protected override System.Collections.Generic.IEnumerable<IMigrationTaskProvider> GetAllProviders()
            {
                return new[] { provider };
            }
        }

        /// <summary>
        /// A required version of 2 makes both steps due when starting from version 0.
        /// </summary>
        private class Requirements : IDatabaseSchemaRequirementsProvider
        {
            public int GetRequiredSchemaVersion()
            {
                return 2;
            }
        }

        [Fact]
        public void SystemConfigurationKeepsTheLastSiteAndClearsItsCacheOnEachWrite()
        {
            var repository = StartFromNoFiles().Get<IUpdaterSystemConfigurationRepository>();
            // The FM configuration has an FTP site 1 with credentials and an HTTP site 2. Its last
            // successful URI is the same as site 2's URI.
            repository.Save(new DownloadConfiguration
            {
                DownloadSite1 = new DownloadSite(DownloadMethod.Ftp, "ftp://127.0.0.1/fm", "user", "secret"),
                DownloadSite2 = new DownloadSite(DownloadMethod.Http, "http://127.0.0.1/fm", null, null),
                LastSuccessfulUri = "http://127.0.0.1/fm",
                DownloadFolder = "/tmp/downloads"
            });
            // The extension configuration is saved separately and sets only site 2, so its site 1
            // reads back as null.
            repository.SaveExtensionConfig(new DownloadConfiguration { DownloadSite2 = new DownloadSite(DownloadMethod.Http, "http://127.0.0.1/ext", null, null) });

            Assert.Equal("http://127.0.0.1/fm", repository.GetDownloadConfiguration().LastSuccessfulUri);
            Assert.Null(repository.GetExtensionConfiguration().DownloadSite1);

            // Read above filled the shared cache; each write must clear it.
            ((ISystemConfigurationRepository)repository).SetLastSuccessfulUri("ftp://127.0.0.1/fm");
            // A write through the base interface also clears the cache, so the next read returns
            // the new URI.
            Assert.Equal("ftp://127.0.0.1/fm", repository.GetDownloadConfiguration().LastSuccessfulUri);
            repository.SetLastSuccessfulUri("ftp://elsewhere/");
            // A URI that matches neither saved site reads back as null.
            Assert.Null(repository.GetDownloadConfiguration().LastSuccessfulUri);
        }

        [Fact]
        public void LastSuccessfulUpdateIsTheLatestSuccessfulUpdateRun()
        {
            var locator = StartFromNoFiles();
            var log = locator.Get<IProgressLogRepository>();
            var statistics = locator.Get<IUpdaterStatisticsRepository>();
            // With no runs logged yet, both lookups return null.
            Assert.Null(statistics.GetLastSuccessfulUpdateInfo());
            Assert.Null(statistics.GetLastCheckTime());

            // Run 2.5.1 fails, run 2.5.2 succeeds, and an extensions run comes last. The result,
            // 2.5.2, shows that the failed run and the later extensions run are both passed over.
            log.EndUpdate(log.StartUpdate(new Version(2, 5, 1), "start", true, UpdaterAction.InstallOnly), "end", false);
            log.EndUpdate(log.StartUpdate(new Version(2, 5, 2), "start", false, UpdaterAction.DownloadAndInstall), "end", true);
            log.EndUpdate(log.StartExtensions("extensions", true), "end", true);

            Assert.Equal(new Version(2, 5, 2), statistics.GetLastSuccessfulUpdateInfo().UpdatedToVersion);
        }

        [Fact]
        public void ExtensionIsRegisteredAndMappedByNameAndVersion()
        {
            var repository = StartFromNoFiles().Get<IExtensionsRepository>();
            // Two versions of one extension are registered from local folders named name_version.
            repository.RegisterExtension(new ExtensionFileInfo { LocalPath = "/tmp/ext/PrintFix_1.0" });
            repository.RegisterExtension(new ExtensionFileInfo { LocalPath = "/tmp/ext/PrintFix_1.1" });

            // After 1.1 is registered, 1.0 no longer maps, and 1.1 maps to its own folder.
            Assert.Null(repository.MapExtension("PrintFix", "1.0"));
            Assert.Equal("/tmp/ext/PrintFix_1.1", repository.MapExtension("PrintFix", "1.1").Path);
        }

        [Fact]
        public void MetaRepositoryKeepsItsDownloadSites()
        {
            // The meta repository is reached through the FM locator, over the meta database.
            var repository = StartFromNoFiles().Get<IMetaUpdaterSystemConfigurationRepository>();
            repository.Save(new DownloadConfiguration
            {
                DownloadSite1 = new DownloadSite(DownloadMethod.Ftp, "ftp://127.0.0.1/meta", "user", "secret"),
                DownloadSite2 = new DownloadSite(DownloadMethod.Http, "http://127.0.0.1/meta", null, null),
                DownloadFolder = "/tmp/meta"
            });
            repository.SetLastSuccessfulUri("http://127.0.0.1/meta");
            Assert.Equal("http://127.0.0.1/meta", repository.GetDownloadConfiguration().LastSuccessfulUri);
            // A second save that sets only site 1 drops site 2 and the last successful URI, but
            // keeps the download folder it does not set.
            repository.Save(new DownloadConfiguration { DownloadSite1 = new DownloadSite(DownloadMethod.Ftp, "ftp://127.0.0.1/meta", "user", "changed") });

            var config = repository.GetDownloadConfiguration();
            Assert.Equal("changed", config.DownloadSite1.Password);
            Assert.Null(config.DownloadSite2);
            Assert.Equal("/tmp/meta", config.DownloadFolder);
            Assert.Null(config.LastSuccessfulUri);
        }
    }
}
