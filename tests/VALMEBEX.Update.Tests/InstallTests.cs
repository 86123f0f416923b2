using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.ServiceProcess;
using ICSharpCode.SharpZipLib.Zip;
using StructureMap;
using VALMEBEX.Update.Common.DataObjects;
using VALMEBEX.Update.Common.Exceptions;
using VALMEBEX.Update.Common.Framework;
using VALMEBEX.Update.Common.Framework.I18N;
using VALMEBEX.Update.Common.Framework.Models;
using VALMEBEX.Update.Common.Utilities;
using VALMEBEX.Update.DataObjects;
using VALMEBEX.Update.Repositories;
using VALMEBEX.Update.Stubs;
using VALMEBEX.Update.Utilities;
using Xunit;
using static VALMEBEX.Update.Tests.TestEnvironment;

namespace VALMEBEX.Update.Tests
{
    /// <summary>
    /// Installing an update (Updater.Update) through the FM updater's container and Database.sdf,
    /// with the stand-ins of stubs/ for the FM application server service and the FM database: a
    /// client folder and a server folder at 2.5.0.0, and FM.Update_2_6_0_0.zip in the download folder.
    /// Client folders of earlier runs stay registered; their folders are gone, so they are invalid
    /// and skipped.
    /// </summary>
    public class InstallTests : IDisposable
    {
        private static I18NProperties I18N { get { return I18NProperties.Instance; } }

        /// <summary>
        /// Every folder and the database file of one test live under this uniquely named folder.
        /// </summary>
        private readonly string work = Path.Combine(Path.GetTempPath(), "install-tests-" + Guid.NewGuid().ToString("N").Substring(0, 8));
        private readonly string client, server, package, zip, database;
        private readonly IServiceLocator locator;
        private readonly List<string> progress = new List<string>();
        /// <summary>
        /// StandIns replaces this, so a test can switch to a server that does not boot after the
        /// update.
        /// </summary>
        private ServiceManager service;

        public InstallTests()
        {
            UseEventLog();
            locator = Initializer.Initialize();
            client = Folder("client", "FM.Client.App.exe", "client.dll");
            server = Folder("server", "server.dll");
            ServerExe(server, "2.5.0.0");
            package = Folder("package", "Client/FM.Client.App.exe", "Client/new.dll", "Server/server.dll");
            ServerExe(Path.Combine(package, "Server"), "2.6.0.0");
            // The checksum is written before zipping, so the zip carries it and the install can
            // check the package.
            locator.Get<IFolderChecksumHandler>().CreateChecksumFile(package, false);
            zip = Path.Combine(Folder("download"), "FM.Update_2_6_0_0.zip");
            new FastZip().CreateZip(zip, package, true, null);
            // FM.db holds the database version as plain text, which the asserts read directly.
            database = Path.Combine(work, "FM.db");

            locator.Get<IFmClientFolderRepository>().AddFolder(client);
            var settings = locator.Get<IUpdaterSystemConfigurationRepository>();
            settings.SaveShouldDisconnectClients(false);
            settings.SaveFmDatabaseBackupFolder(Folder("dbbackup"));
            // The update configuration is read, pointed at the zip's folder as its download
            // folder, and saved back.
            var download = settings.Read().UpdateConfiguration;
            download.DownloadFolder = Path.GetDirectoryName(zip);
            settings.Save(download);
            locator.Get<IProgressModel>().ProgressChanged += OnProgress;
            // The default is a service that boots the updated server.
            StandIns(true);
        }

        public void Dispose()
        {
            locator.Get<IProgressModel>().ProgressChanged -= OnProgress;
            // ObjectFactory is StructureMap's static container, so registrations changed by a test
            // would otherwise carry over into later tests.
            ProgramWiring();
            Directory.Delete(work, true);
        }

        [Fact]
        public void InstallsTheUpdateBacksUpEachFolderAndStartsTheServerAgain()
        {
            var run = Install(true);

            Assert.Equal(InstallResult.Installed, run.Item1);
            // The client folder now holds the package's client files: client.dll is gone and
            // new.dll has been added.
            Assert.Equal(new[] { "FM.Client.App.exe", "new.dll" }, Files(client));
            // The backup keeps the client folder as it was before the install.
            Assert.Equal(new[] { "FM.Client.App.exe", "client.dll" }, Files(Path.Combine(client, "backup")));
            Assert.Equal("new", File.ReadAllText(Path.Combine(server, "server.dll")));
            Assert.Equal("server.dll", File.ReadAllText(Path.Combine(server, "backup", "server.dll")));
            // The database file now reads the new version.
            Assert.Equal("2.6.0.0", File.ReadAllText(database));
            // Exactly one database backup was written to the backup folder.
            Assert.Single(Directory.GetFiles(Path.Combine(work, "dbbackup")));
            Assert.Equal(ServiceControllerStatus.Running, service.GetStatus(ApplicationServer.ServiceName));
            var steps = new[]
            {
                I18N.ProgressLogUnzip, I18N.ProgressLogPrerequisitesOk, I18N.ProgressLogAppserverStopped, I18N.ProgressLogClientBackupDone,
                I18N.ProgressLogDatabaseBackupDone, I18N.ProgressLogServerBackupDone, I18N.ProgressLogPrepareSuccess, I18N.ProgressLogServerRunning
            };
            // Filtering the log to these steps must give them exactly in this order, so each
            // appears once and in sequence.
            Assert.Equal(steps, run.Item2.Where(steps.Contains));
        }

        [Fact]
        public void ServerThatNeverBootsIsRolledBackWithItsDatabase()
        {
            // The service will not boot the updated server, so starting it after the install
            // fails.
            StandIns(false);

            var run = Install(true);

            // On failure, the message lists every progress report collected.
            Assert.True(InstallResult.Failed == run.Item1, string.Join("\n", progress));
            Assert.Contains(I18N.ProgressLogServerStartFailed, run.Item2);
            // The rollback's success is read from the collected progress reports.
            Assert.Contains(I18N.ProgressRollbackReportSuccess, progress);
            Assert.Equal(new[] { "FM.Client.App.exe", "client.dll" }, Files(client));
            Assert.Equal("server.dll", File.ReadAllText(Path.Combine(server, "server.dll")));
            Assert.Equal("2.5.0.0", File.ReadAllText(database));
            Assert.Equal(ServiceControllerStatus.Running, service.GetStatus(ApplicationServer.ServiceName));
        }

        [Fact]
        public void ZipWhoseChecksumDoesNotMatchStopsBeforeAnythingIsTouched()
        {
            // The package changes after its checksum was written, so the rebuilt zip no longer
            // matches it.
            File.WriteAllText(Path.Combine(package, "Server", "server.dll"), "changed");
            new FastZip().CreateZip(zip, package, true, null);

            var run = Install(true);

            Assert.Equal(InstallResult.Failed, run.Item1);
            Assert.Contains(I18N.ProgressLogInvalidZip, run.Item2);
            // The invalid zip stops the run before any prerequisite is checked.
            Assert.DoesNotContain(I18N.ProgressLogPrerequisitesOk, run.Item2);
            AssertUntouched();
        }

        [Fact]
        public void PrerequisiteWarningStopsTheInstallUnlessWarningsAreIgnored()
        {
            // A subdirectory in the client folder raises a prerequisite warning.
            Directory.CreateDirectory(Path.Combine(client, "plugins"));

            var run = Install(false);

            Assert.Equal(InstallResult.Failed, run.Item1);
            Assert.Contains(I18N.ProgressLogPrerequisiteFailed, run.Item2);
            Assert.Contains(I18N.PrerequisiteClientDirectoryContainsSubdirectoriesFail(client), run.Item2);
            AssertUntouched();
            // In the same state, ignoring warnings lets the install go through.
            Assert.Equal(InstallResult.Installed, Install(true).Item1);
        }

        [Fact]
        public void WithoutTheServiceTheServerPrerequisitesFailAndNothingIsTouched()
        {
            // With the program's own registrations the service is not found, so all three server
            // prerequisites fail.
            ProgramWiring();

            var run = Install(true);

            Assert.Equal(InstallResult.Failed, run.Item1);
            Assert.Contains(I18N.PrerequisiteAppServerServiceFoundFail, run.Item2);
            Assert.Contains(I18N.PrerequisiteAppServerDirectoryFoundFail, run.Item2);
            Assert.Contains(I18N.PrerequisiteDatabaseConnectionAvailableFail, run.Item2);
            // No client backup exists, because the run stopped before any folder was touched.
            Assert.False(Directory.Exists(Path.Combine(client, "backup")));
        }

        [Fact]
        public void FolderBackupIsVerifiedAndRestored()
        {
            var backupManager = locator.Get<IDirectoryBackupManager>();
            var backup = Path.Combine(client, "backup");
            // Adds a nested file inside the existing client folder.
            Folder("client", "sub/deep/deep.dll");

            backupManager.Backup(client, backup);
            Assert.True(backupManager.Verify(client, backup));
            Assert.Equal(new[] { "FM.Client.App.exe", "client.dll" }, Files(backup));
            // The backup folder sits inside client but is not copied into itself.
            Assert.False(Directory.Exists(Path.Combine(backup, "backup")));
            File.WriteAllText(Path.Combine(client, "client.dll"), "changed");
            File.WriteAllText(Path.Combine(client, "extra.dll"), "extra");
            Directory.CreateDirectory(Path.Combine(client, "plugins"));
            // After a file is changed, a file is added and a folder is added, the folder no longer
            // matches its backup.
            Assert.False(backupManager.Verify(client, backup));

            // Restore puts client.dll back, removes extra.dll and keeps the nested file.
            backupManager.Restore(backup, client);
            Assert.True(backupManager.Verify(client, backup));
            Assert.Equal(new[] { "FM.Client.App.exe", "client.dll" }, Files(client));
            Assert.Equal("client.dll", File.ReadAllText(Path.Combine(client, "client.dll")));
            Assert.True(File.Exists(Path.Combine(client, "sub", "deep", "deep.dll")));
            var directories = locator.Get<IDirectoryUtility>();
            // The names to skip are compared without regard to case. Skipping BACKUP and sub
            // leaves nothing to find, while skipping backup alone still finds sub.
            Assert.True(directories.HasSubDirectories(client, new[] { "backup" }));
            Assert.False(directories.HasSubDirectories(client, new[] { "BACKUP", "sub" }));

            // Only missing files come back; the changed one stays, so the restored folder fails its check.
            File.WriteAllText(Path.Combine(client, "client.dll"), "kept");
            File.Delete(Path.Combine(client, "sub", "deep", "deep.dll"));
            // The missing deep.dll is still copied back before the changed client.dll fails the
            // check.
            Assert.Throws<ClientRestoreFailedException>(() => locator.Get<IRestoreClientFiles>().RestoreMissingClientFilesInFolder(client));
            Assert.Equal("kept", File.ReadAllText(Path.Combine(client, "client.dll")));
            Assert.True(File.Exists(Path.Combine(client, "sub", "deep", "deep.dll")));
            // The server folder raises the same exception.
            Assert.Throws<ClientRestoreFailedException>(() => locator.Get<IRestoreClientFiles>().RestoreMissingClientFilesInFolder(server));
        }

        [Fact]
        public void ServerFolderFailingDuringInstallRollsBackEveryFolder()
        {
            // Wraps the container's manager so that copying into the server folder throws; Dispose
            // puts the plain manager back.
            ObjectFactory.Configure(x => x.For<IDirectoryBackupManager>().Use(new FailingCopy(locator.Get<IDirectoryBackupManager>(), server)));

            var run = Install(true);

            // The result is RolledBack rather than Failed, because the error came after the
            // folders were changed and both server and client were restored.
            Assert.Equal(InstallResult.RolledBack, run.Item1);
            Assert.Contains(I18N.ProgressLogAppserverUpdateFailed("disk full"), run.Item2);
            Assert.Contains(I18N.ProgressLogAppserverRestoreSuccess, run.Item2);
            Assert.Contains(I18N.ProgressLogClientRestoreSuccess, run.Item2);
            Assert.Equal(new[] { "FM.Client.App.exe", "client.dll" }, Files(client));
            Assert.Equal("server.dll", File.ReadAllText(Path.Combine(server, "server.dll")));
            Assert.Equal(ServiceControllerStatus.Running, service.GetStatus(ApplicationServer.ServiceName));
        }

        [Fact]
        public void RollbackRestoresNothingUnlessTheServerStopsAndTheDatabaseBackupExists()
        {
            // A database backup holding the old version.
            var backupFile = Path.Combine(work, "FM.bak");
            File.WriteAllText(backupFile, "2.5.0.0");
            // This controller never stops the service, so the first rollback must restore nothing.
            StandIns(true, new StuckService());
            File.WriteAllText(database, "2.6.0.0");

            // The first rollback meets a service that will not stop. The second meets a service
            // that stops but a backup file that does not exist. Each reports its error, and the
            // database keeps 2.6.0.0.
            locator.Get<IUpdateRollbackHandler>().RollbackAll(new DbBackupInfo("FM", backupFile, null, DateTime.Now), s => { });
            StandIns(true);
            File.WriteAllText(database, "2.6.0.0");
            locator.Get<IUpdateRollbackHandler>().RollbackAll(new DbBackupInfo("FM", backupFile + ".missing", null, DateTime.Now), s => { });

            Assert.Contains(I18N.ProgressRollbackReportErrorMessage(I18N.ProgressRollbackReportAppServerNotStopped), progress);
            Assert.Contains(I18N.ProgressRollbackReportErrorMessage(I18N.ProgressRollbackReportInvalidBackupOrFailedRestore), progress);
            Assert.Equal("2.6.0.0", File.ReadAllText(database));
        }

        [Fact]
        public void ClientFoldersLockedBeforeALockFailsAreUnlockedAgain()
        {
            // A second client folder, so that a second lock is attempted.
            locator.Get<IFmClientFolderRepository>().AddFolder(Folder("client2"));
            var directoryUtility = new FailingSecondLock();
            // The proxy is registered as the directory utility, so every call on it goes through
            // Invoke.
            ObjectFactory.Configure(x => x.For<IDirectoryUtility>().Use((IDirectoryUtility)directoryUtility.GetTransparentProxy()));
            try
            {
                // The lock failure comes out of Update as an IOException.
                Assert.Throws<IOException>(() => locator.Get<IUpdater>().Update(zip));
            }
            finally
            {
                // Puts back the program's singleton DirectoryUtility even when the assert fails.
                ObjectFactory.Configure(x => x.ForSingletonOf<IDirectoryUtility>().Use<DirectoryUtility>());
            }
            // Only the first folder was locked, and it was unlocked after the second lock failed.
            Assert.Single(directoryUtility.Locked);
            Assert.Contains(directoryUtility.Locked[0], directoryUtility.Unlocked);
        }

        /// <summary>
        /// A run as the orchestrator logs it, cancelling a failed migration as the progress dialog's
        /// cancel button does; the result and the run's progress log.
        /// </summary>
        private Tuple<InstallResult, List<string>> Install(bool ignoreWarnings)
        {
            // The update is wrapped in a progress log entry, as the orchestrator does, so the
            // run's items can be read back by its id.
            var logger = locator.Get<IProgressLogger>();
            var id = logger.StartUpdate(new Version(2, 6, 0, 0), "install test", true, UpdaterAction.InstallOnly);
            var updater = locator.Get<IUpdater>();
            // Every change in whether cancelling is allowed triggers Cancel.
            updater.OnCanCancelChange += (s, e) => updater.Cancel();
            var result = updater.Update(zip, ignoreWarnings);
            logger.EndUpdate("install test", result == InstallResult.Installed);
            // Item1 is the install result and Item2 the texts of this run's log items.
            return Tuple.Create(result, locator.Get<IProgressLogRepository>().GetProgressLogItems(id).Select(x => x.Text).ToList());
        }

        private void StandIns(bool bootsUpdatedServer, IServiceController controller = null)
        {
            // One ServiceManager, built over the server exe path and the database file, serves as
            // both controller and service information. A controller passed in replaces only the
            // controlling side.
            service = new ServiceManager(ApplicationServer.ServiceName, Path.Combine(server, "fm-app-server.exe"), database, bootsUpdatedServer);
            ObjectFactory.Configure(x =>
            {
                x.For<IServiceController>().Use(controller ?? service);
                x.For<IServiceInformation>().Use(service);
                // The FM database repository works on the database file, together with the
                // updater's configuration repository.
                x.For<IFmServerRepository>().Use(c => new FmDatabase(database, c.GetInstance<IUpdaterSystemConfigurationRepository>()));
                x.For<IApplicationServer>().Singleton().Use<ApplicationServer>();
            });
        }

        /// <summary>
        /// The registrations the stand-ins replace, as the FM updater's registries make them.
        /// </summary>
        private static void ProgramWiring()
        {
            ObjectFactory.Configure(x =>
            {
                x.For<IServiceController>().Use<ServiceControllerWrapper>();
                x.For<IServiceInformation>().Use<ServiceInformation>();
                x.For<IFmServerRepository>().Use<FmServerRepository>();
                x.For<IDirectoryBackupManager>().Use<DirectoryBackupManager>();
                x.For<IApplicationServer>().Singleton().Use<ApplicationServer>();
            });
        }

        private void AssertUntouched()
        {
            Assert.False(Directory.Exists(Path.Combine(client, "backup")) || Directory.Exists(Path.Combine(server, "backup")));
            Assert.Equal("2.5.0.0", File.ReadAllText(database));
            Assert.Equal(ServiceControllerStatus.Running, service.GetStatus(ApplicationServer.ServiceName));
        }

        /// <summary>
        /// Keeps each report's SubText; rollback messages are checked against this list.
        /// </summary>
        private void OnProgress(object sender, EventArgs e)
        {
            progress.Add(((ProgressReportInfo)e).SubText);
        }

        /// <summary>
        /// A folder under the test's folder holding the given files, each holding its own name.
        /// </summary>
        private string Folder(string name, params string[] files)
        {
            var folder = Directory.CreateDirectory(Path.Combine(work, name)).FullName;
            foreach (var file in files.Select(x => Path.Combine(folder, x)))
            {
                Directory.CreateDirectory(Path.GetDirectoryName(file));
                // Files in package hold "new" and all other files hold their own name, which is
                // how the asserts tell old content from new.
                File.WriteAllText(file, name == "package" ? "new" : Path.GetFileName(file));
            }
            return folder;
        }

        /// <summary>
        /// Returns top-level file names only, in ordinal order, so they compare with fixed arrays.
        /// </summary>
        private static string[] Files(string folder)
        {
            return Directory.GetFiles(folder).Select(Path.GetFileName).OrderBy(x => x, StringComparer.Ordinal).ToArray();
        }

        /// <summary>
        /// The directory backup manager, failing to copy the update into the server folder.
        /// </summary>
        private class FailingCopy : IDirectoryBackupManager
        {
            private readonly IDirectoryBackupManager manager;
            private readonly string serverFolder;

            public FailingCopy(IDirectoryBackupManager manager, string serverFolder)
            {
                this.manager = manager;
                this.serverFolder = serverFolder;
            }

            public void Backup(string sourceDir, string destDir)
            {
                // Only copies whose target is exactly the server folder fail. The server folder's
                // own backup goes to its backup subfolder, so that copy passes through.
                if (destDir == serverFolder)
                {
                    throw new IOException("disk full");
                }
                manager.Backup(sourceDir, destDir);
            }

            public bool Verify(string sourceDir, string backupDir, string skipFolderInBackupDir = null) { return manager.Verify(sourceDir, backupDir, skipFolderInBackupDir); }
            public void Restore(string sourceDir, string destDir) { manager.Restore(sourceDir, destDir); }
            public void RestoreMissingFiles(string sourceDir, string destDir) { manager.RestoreMissingFiles(sourceDir, destDir); }
        }

        /// <summary>
        /// The directory utility, failing to lock a second client folder; it records the folders
        /// it locks and unlocks.
        /// </summary>
        private class FailingSecondLock : RealProxy
        {
            public readonly List<string> Locked = new List<string>(), Unlocked = new List<string>();

            public FailingSecondLock() : base(typeof(IDirectoryUtility))
            {
            }

            public override IMessage Invoke(IMessage msg)
            {
                var call = (IMethodCallMessage)msg;
                // A Locked count of 1 means one folder is already locked, so this second lock
                // throws and is not recorded.
                if (call.MethodName == "LockDirectoryForExecute" && Locked.Count == 1)
                {
                    return new ReturnMessage(new IOException("access denied"), call);
                }
                (call.MethodName == "LockDirectoryForExecute" ? Locked : Unlocked).Add((string)call.InArgs[0]);
                // The call returns null with no out arguments.
                return new ReturnMessage(null, null, 0, null, call);
            }
        }

        /// <summary>
        /// A service that keeps running whatever it is told.
        /// </summary>
        private class StuckService : IServiceController
        {
            public ServiceControllerStatus GetStatus(string serviceName) { return ServiceControllerStatus.Running; }
            public void Start(string serviceName) { }
            public void Stop(string serviceName) { }
        }
    }
}
