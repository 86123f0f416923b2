/*
 * Runs the updater's status model against the real container, the Database.sdf store, the local
 * HTTP site and a fake FM server registered in the registry. xUnit builds a new instance for each
 * test and calls Dispose after it. Each instance gets its own temp work folder, starts the local
 * servers, re-initialises the static container and snapshots the stored download configuration.
 * Tests change stored settings through the repositories, then check the model's answers and the
 * progress log. Dispose restores the snapshot and removes the service key and the work folder,
 * because the registry, the container and ProgressViewModel's static state outlive each test.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Registry = Microsoft.Win32.Registry;
using DaysOfTheWeek = Microsoft.Win32.TaskScheduler.DaysOfTheWeek;
using StructureMap;
using VALMEBEX.Update.Common.DataObjects;
using VALMEBEX.Update.Common.Framework;
using VALMEBEX.Update.Common.Framework.I18N;
using VALMEBEX.Update.Common.Framework.Models;
using VALMEBEX.Update.Common.UI.Framework;
using VALMEBEX.Update.Import;
using VALMEBEX.Update.Repositories;
using VALMEBEX.Update.UI.ViewModel;
using VALMEBEX.Update.Utilities;
using Xunit;
using static VALMEBEX.Update.Tests.TestEnvironment;

namespace VALMEBEX.Update.Tests
{
    /// <summary>
    /// The status screen's model through the FM updater's container and its Database.sdf, with the
    /// local HTTP site of .ci/servers and the FM server found where Windows' service manager keeps
    /// it (Mono's registry).
    /// </summary>
    public class StatusModelTests : IDisposable
    {
        private static I18NProperties I18N { get { return I18NProperties.Instance; } }

        /// <summary>
        /// The first eight hex characters of a hyphen-free GUID, used in folder names, site paths
        /// and log labels so that instances do not collide.
        /// </summary>
        private readonly string id = Guid.NewGuid().ToString("N").Substring(0, 8);
        private readonly string work;
        private readonly IServiceLocator locator;
        private readonly IDownloadConfiguration downloadConfiguration;

        public StatusModelTests()
        {
            UseEventLog();
            // An absolute path: the fake server executable and the download folder both live here.
            work = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "status-tests-" + id)).FullName;
            StartServers();
            // Other tests leave stand-ins in the one static container: start from an empty one, as a
            // program does.
            ObjectFactory.Initialize(x => { });
            // The locator is built only after the reset, so it sees only the registrations
            // Initializer makes.
            locator = Initializer.Initialize();
            // Taken before any test saves its own configuration, so that Dispose can store it
            // back.
            downloadConfiguration = locator.Get<IUpdaterSystemConfigurationRepository>().GetDownloadConfiguration();
        }

        public void Dispose()
        {
            // A configuration without a download folder is not stored back: its row would be empty.
            if (downloadConfiguration.DownloadFolder != null)
            {
                locator.Get<IUpdaterSystemConfigurationRepository>().Save(downloadConfiguration);
            }
            // Passing false means a missing key throws nothing, so this also works for tests that
            // never installed a server.
            Registry.LocalMachine.DeleteSubKeyTree(ServiceKey, false);
            // The recursive delete also removes the generated executable and any downloads.
            Directory.Delete(work, true);
        }

        [Fact]
        public void ShowsTheInstalledVersionTheLastCheckAndUpdateAndTheUpdateMode()
        {
            var model = locator.Get<IStatusModel>();
            // Removing the key here makes the null case hold whatever earlier tests left behind.
            Registry.LocalMachine.DeleteSubKeyTree(ServiceKey, false);
            Assert.Null(model.GetCurrentFmVersion());
            InstallFmServer(work, "2.4.0.3");
            Assert.Equal("2.4.0", model.GetCurrentFmVersion());

            var checkedAt = model.SetLastCheckTime();
            // Comparing ToString forms ignores fractions of a second, which the default format
            // does not show.
            Assert.Equal(checkedAt.ToString(), model.GetMostRecentCheckForUpdate().Value.ToString());

            var progressLogger = locator.Get<IProgressLogger>();
            // The run is started and ended through the progress logger as an update would be, and
            // the model reads its latest update from that log.
            progressLogger.StartUpdate(new Version(2, 4, 0, 3), "manual " + id, true, UpdaterAction.InstallOnly);
            progressLogger.EndUpdate(I18N.ProgressLogUpdateSuccess, true);
            Assert.Equal(new Version(2, 4, 0, 3), model.GetMostRecentUpdateTime().UpdatedToVersion);

            var repository = locator.Get<IUpdaterSystemConfigurationRepository>();
            var mode = repository.Read().UpdateMode;
            try
            {
                // Select is lazy: each Save runs only when ToArray enumerates. Each save is
                // therefore followed at once by its own description read, in array order.
                var descriptions = new[] { UpdateMode.Disabled, UpdateMode.DownloadOnly, UpdateMode.DownloadAndInstall }
                    .Select(x => { repository.Save(x); return model.GetUpdateModeDescription(); });
                // Disabled has no description, so its entry is null.
                Assert.Equal(new[] { null, I18N.StatusScheduledUpdateModeDownload, I18N.StatusScheduledUpdateModeDownladAndInstall }, descriptions.ToArray());
            }
            finally
            {
                // Puts the stored mode back even when an assertion fails.
                repository.Save(mode);
            }
        }

        [Fact]
        public void LooksUpAndDownloadsTheNewerUpdateAndReportsAFailedDownload()
        {
            InstallFmServer(work, "2.4.0.3");
            var site = Directory.CreateDirectory(Path.Combine(ServersDir, "http", "status-" + id)).FullName;
            File.WriteAllText(Path.Combine(site, "FM.Update_2_4_0_2.zip"), "older");
            File.WriteAllText(Path.Combine(site, "FM.Update_2_5_0_1.zip"), "newer");
            // index.txt lists the files the site offers.
            File.WriteAllLines(Path.Combine(site, "index.txt"), new[] { "FM.Update_2_4_0_2.zip", "FM.Update_2_5_0_1.zip" });
            var siteUri = HttpUri + "status-" + id + "/";
            var download = Path.Combine(work, "download");
            // Overwrites the stored configuration; Dispose saves the constructor's snapshot back.
            locator.Get<IUpdaterSystemConfigurationRepository>().Save(new DownloadConfiguration
            {
                DownloadSite1 = new DownloadSite(DownloadMethod.Http, siteUri, "", ""),
                DownloadFolder = download
            });
            var model = locator.Get<IStatusModel>();
            try
            {
                // A downloaded update no newer than the installed FM is not offered for installing.
                Directory.CreateDirectory(download);
                // This zip has the same version as the installed server, so it is not newer and no
                // downloaded update is reported.
                File.WriteAllText(Path.Combine(download, "FM.Update_2_4_0_3.zip"), "installed");
                Assert.Null(model.GetDownloadedUpdateVersion());
                var lookup = model.GetUpdateVersion();
                Assert.Equal(RemoteFileStatus.NewVersionAvailable, lookup.Result);
                Assert.Equal(siteUri + "FM.Update_2_5_0_1.zip", lookup.NewerUpdate.RemoteFileInfo.Uri);

                // With DownloadOnly there is no install, so the install result in Item2 stays
                // null.
                var result = model.StartUpdate(lookup.NewerUpdate.RemoteFileInfo.Uri, UpdaterAction.DownloadOnly);
                Assert.Equal(DownloadResult.Downloaded, result.Item1);
                Assert.Null(result.Item2);
                Assert.Equal("newer", File.ReadAllText(Path.Combine(download, "FM.Update_2_5_0_1.zip")));
                Assert.Equal("2.5.0", locator.Get<IProgressModel>().UpdateVersion);
                Assert.Equal("2.5.0", model.GetDownloadedUpdateVersion().PrintVersion);
                // A successful download-only run ends its log with the no-installation text.
                AssertLastRun(UpdaterAction.DownloadOnly, true, I18N.ProgressLogNoInstallationPerformed);

                // A file the site does not have: nothing is installed, and the run is logged failed.
                var missing = siteUri + "FM.Update_2_6_0_0.zip";
                Assert.Equal(DownloadResult.DownloadFailed, model.StartUpdate(missing, UpdaterAction.DownloadOnly).Item1);
                AssertLastRun(UpdaterAction.DownloadOnly, false, I18N.ProgressLogDownloadFailed(missing));
                var failed = model.StartUpdate(missing, UpdaterAction.DownloadAndInstall);
                // The download fails before any install step, so the install result stays null
                // even for DownloadAndInstall.
                Assert.Equal(Tuple.Create(DownloadResult.DownloadFailed, (InstallResult?)null), failed);
                AssertLastRun(UpdaterAction.DownloadAndInstall, false, I18N.ProgressLogUpdateDownloadFailed);
            }
            finally
            {
                // The site folder lies outside the work folder, so Dispose would not remove it.
                Directory.Delete(site, true);
            }
        }

        /// <summary>
        /// Cancelling becomes possible while the updater waits for a server whose migration failed
        /// (event 20142); the status model passes that on and passes the cancel back.
        /// </summary>
        [Fact]
        public async Task RelaysTheUpdatersCancel()
        {
            // As a singleton, the listener the model subscribes to is the same one the test
            // starts. The finally block restores the non-singleton registration.
            ObjectFactory.Configure(x => x.For<IEventLogListener>().Use<EventLogListener>().Singleton());
            try
            {
                var model = locator.Get<IStatusModel>();
                var changes = new List<bool>();
                // The handler records CanCancel at each change and cancels. The cancel ends the
                // wait, and the flag then drops back, giving true then false.
                model.OnCanCancelChange += (s, e) =>
                {
                    changes.Add(model.CanCancel);
                    model.Cancel();
                };
                Assert.False(model.CanCancel);
                // Without the cancel the wait would only end after 60 seconds.
                var watch = Stopwatch.StartNew();
                // The wait runs off the test thread. Its action writes error event 20142 under the
                // server's service name, and 60 is the wait's limit in seconds.
                var booted = await Task.Run(() => locator.Get<IEventLogListener>().StartAndWaitForFmAppServerToCompleteBootUp(
                    () => EventLog.WriteEntry(ApplicationServer.ServiceName, "Database migration failed", EventLogEntryType.Error, 20142), 60, false));
                Assert.False(booted);
                // 30 seconds sits well below the 60-second limit, so passing shows the cancel
                // ended the wait.
                Assert.True(watch.Elapsed < TimeSpan.FromSeconds(30));
                Assert.Equal(new[] { true, false }, changes);
            }
            finally
            {
                ObjectFactory.Configure(x => x.For<IEventLogListener>().Use<EventLogListener>());
            }
        }

        [Fact]
        public void ProgressDialogReplacesThePercentageLineAndCancelsThroughEachRegisteredHandlerOnce()
        {
            var dialog = new ProgressViewModel(null) { ShowSubText = true };
            ProgressViewModel.ReportProgress("Step 1", "Main", false);
            // A line flagged true replaces the previous flagged line, so "20 %" overwrites "10 %".
            // A null main text keeps "Main".
            ProgressViewModel.ReportProgress("10 %", null, true);
            ProgressViewModel.ReportProgress("20 %", null, true);
            ProgressViewModel.ReportProgress("Step 2", null, false);
            Assert.Equal("Main", dialog.MainText);
            Assert.Equal("Step 1\n20 %\nStep 2", dialog.SubText);

            var cancels = 0;
            Action handler = () => cancels++;
            ProgressViewModel.RegisterCancelHandler(handler);
            // Registering the same handler twice still yields one call per Cancel. After it is
            // unregistered, the second Cancel calls nothing, so the count is 1.
            ProgressViewModel.RegisterCancelHandler(handler);
            dialog.Cancel();
            ProgressViewModel.UnregisterCancelHandler(handler);
            dialog.Cancel();
            Assert.Equal(1, cancels);
        }

        [Fact]
        public void ScheduleDaysAreNamedOneByOne()
        {
            // DayNames starts at Sunday, so indices 1, 3, 5 and 6 are Monday, Wednesday, Friday
            // and Saturday. Several days are joined with ", ".
            var names = CultureInfo.CurrentCulture.DateTimeFormat.DayNames;
            Assert.Equal(names[1], new DayNames().Of(DaysOfTheWeek.Monday));
            Assert.Equal(names[1] + ", " + names[3], new DayNames().Of(DaysOfTheWeek.Monday | DaysOfTheWeek.Wednesday));
            Assert.Equal(names[5] + ", " + names[6], new DayNames().Of(DaysOfTheWeek.Friday | DaysOfTheWeek.Saturday));
        }

        /// <summary>
        /// A view model naming days as the status screen does.
        /// </summary>
        private class DayNames : ViewModelBase<DayNames>
        {
            /// <summary>
            /// Exposes the view model base's day naming, which the status screen uses, to the test.
            /// </summary>
            public string Of(DaysOfTheWeek days)
            {
                return GetTranslatedDaysOfTheWeek(days);
            }
        }

        private void AssertLastRun(UpdaterAction action, bool success, string endText)
        {
            var history = locator.Get<IProgressLogRepository>();
            // The latest run by start time must be a manual one, and its last log item must carry
            // the expected end text.
            var run = history.GetAllProgressLogs().OrderBy(x => x.Started).Last();
            Assert.Equal(action, run.Action);
            Assert.True(run.IsManualUpdate);
            Assert.Equal(success, run.Success);
            Assert.Equal(endText, history.GetProgressLogItems(run.Id).Last().Text);
        }
    }
}
