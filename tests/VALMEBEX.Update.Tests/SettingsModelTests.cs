/*
 * Tests the settings, advanced settings and history models, and their view models, through the
 * locator that UI.Intitializer.Initialize returns. They write to the real configuration and
 * progress log. Each test saves the configuration it needs and reads it back through a model.
 * Shared values, such as the backup folder and the client folder list, are restored or removed in
 * finally. BlankBackupFolderServer is a RealProxy that stands in for IFmServerRepository: every
 * call on it returns " ".
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Threading;
using VALMEBEX.Update.Common.DataObjects;
using VALMEBEX.Update.Common.Framework;
using VALMEBEX.Update.Common.Framework.I18N;
using VALMEBEX.Update.Common.Framework.Models;
using VALMEBEX.Update.Models;
using VALMEBEX.Update.Repositories;
using VALMEBEX.Update.UI.ViewModel;
using Xunit;

namespace VALMEBEX.Update.Tests
{
    /// <summary>
    /// The settings, advanced settings and history screens' models through the FM updater's
    /// container and its Database.sdf (the meta settings through the meta updater's).
    /// </summary>
    public class SettingsModelTests : IDisposable
    {
        private readonly string work = Path.Combine(Path.GetTempPath(), "settings-tests-" + Guid.NewGuid().ToString("N").Substring(0, 8));
        private readonly IServiceLocator locator;

        private static I18NProperties I18N
        {
            get { return I18NProperties.Instance; }
        }

        public SettingsModelTests()
        {
            Directory.CreateDirectory(work);
            // As the configuration program joins them: its UI registry beside the FM updater's.
            locator = UI.Intitializer.Initialize();
        }

        public void Dispose()
        {
            // Recursive, removing the client folders created inside it.
            Directory.Delete(work, true);
        }

        [Fact]
        public void DownloadFolderIsChangedTheSitesKeptAndASiteSetToNullRemoved()
        {
            var model = locator.Get<ISettingsModel>();
            var repository = locator.Get<IUpdaterSystemConfigurationRepository>();
            // The site carries a password, so the check can show that saving the folder keeps the
            // site whole.
            repository.Save(new DownloadConfiguration { DownloadSite1 = new DownloadSite(DownloadMethod.Ftp, "ftp://127.0.0.1/fm/", "user", "pw"), DownloadFolder = "old" });
            model.SaveDownloadFolder(work);
            Assert.Equal(work, model.GetDownloadFolder());
            Assert.Equal("ftp://127.0.0.1/fm/", model.GetConfig().DownloadSite1.Uri);
            Assert.Equal("pw", model.GetConfig().DownloadSite1.Password);

            // A site set to null is removed, here and in the extension and meta settings.
            var advanced = locator.Get<IAdvancedSettingsModel>();
            // The same configuration object is saved as the FM, meta and extension settings.
            var config = new DownloadConfiguration { DownloadSite1 = null, DownloadFolder = work };
            // The current backup timeout is passed back so that it stays as it was.
            advanced.Save(config, config, config, advanced.GetDatabaseBackupTimeout());
            Assert.Equal(new DownloadSite[] { null, null, null }, new[] { advanced.GetFmConfig(), advanced.GetMetaConfig(), advanced.GetExtensionsConfig() }.Select(x => x.DownloadSite1));
        }

        [Fact]
        public void ClientFoldersAreAddedWithTheirInvalidReasonListedAndRemoved()
        {
            // missing is never created, noclient is an empty folder, and valid holds
            // FM.Client.App.exe, empty because only its presence counts.
            var missing = Path.Combine(work, "missing");
            var noClient = Directory.CreateDirectory(Path.Combine(work, "noclient")).FullName;
            var valid = Directory.CreateDirectory(Path.Combine(work, "valid")).FullName;
            File.WriteAllText(Path.Combine(valid, "FM.Client.App.exe"), "");
            var model = locator.Get<ISettingsModel>();

            // Each folder is saved, and the returned entry already carries its validity and
            // reason.
            var added = new[] { missing, noClient, valid }.Select(model.SaveFmClientFolder).ToList();
            try
            {
                // A valid folder has a null reason.
                var expected = new[] { I18N.SettingsFmClientFolderMissing, I18N.SettingsFmClientApplicationMissing, null };
                Assert.Equal(expected, added.Select(x => x.InvalidReason));
                Assert.Equal(new[] { false, false, true }, added.Select(x => x.IsValid));
                // The stored list may hold other folders, so only those under work are kept.
                // Sorted by name they come out missing, noclient, valid.
                var listed = model.GetFmClientFolders().Where(x => x.FolderName.StartsWith(work)).OrderBy(x => x.FolderName).ToList();
                Assert.Equal(new[] { missing, noClient, valid }, listed.Select(x => x.FolderName));
                Assert.Equal(expected, listed.Select(x => x.InvalidReason));
            }
            finally
            {
                // Removed even on failure, so the shared configuration keeps no temp folders.
                added.ForEach(model.RemoveFmClientFolder);
            }
            Assert.DoesNotContain(model.GetFmClientFolders(), x => x.FolderName.StartsWith(work));
        }

        [Fact]
        public void BackupFolderIsSavedAndNeitherFetchedNorValidatedWithoutAnFmDatabaseServer()
        {
            var model = locator.Get<ISettingsModel>();
            // Kept so that finally can restore the shared backup folder.
            var before = model.GetFmDatabaseBackupFolder();
            try
            {
                model.SaveFmDataBaseBackupFolder(work);
                Assert.Equal(work, model.GetFmDatabaseBackupFolder());

                // No FM database server answers here: a blank folder has nothing to fetch, and a
                // set one comes back invalid with the error.
                Assert.Equal(Tuple.Create<string, bool, string>(null, true, null), model.ValidateOrGetFmDbBackupFolder(" "));
                // A set folder is returned as given, marked invalid, with a non-empty error text
                // in the third item.
                var set = model.ValidateOrGetFmDbBackupFolder(work);
                Assert.Equal(work, set.Item1);
                Assert.False(set.Item2);
                Assert.False(string.IsNullOrEmpty(set.Item3));

                // A server whose configured folder is blank: that blank folder, as valid.
                var blankServer = (IFmServerRepository)new BlankBackupFolderServer().GetTransparentProxy();
                // The four other dependencies are null, so the test expects this call to use only
                // the configuration repository and the proxied server.
                var withBlankServer = new SettingsModel(locator.Get<IUpdaterSystemConfigurationRepository>(), null, null, null, null, blankServer);
                // An empty input yields the server's configured " " as a valid folder with no
                // error.
                Assert.Equal(Tuple.Create(" ", true, (string)null), withBlankServer.ValidateOrGetFmDbBackupFolder(""));
            }
            finally
            {
                model.SaveFmDataBaseBackupFolder(before);
            }
        }

        /// <summary>
        /// An FM database server that answers a blank configured backup folder.
        /// </summary>
        private class BlankBackupFolderServer : RealProxy
        {
            /// <summary>
            /// Proxying IFmServerRepository lets the transparent proxy be cast to that interface.
            /// </summary>
            public BlankBackupFolderServer() : base(typeof(IFmServerRepository))
            {
            }

            public override IMessage Invoke(IMessage msg)
            {
                // Every method called on the proxy returns " ", with no out arguments.
                return new ReturnMessage(" ", null, 0, null, (IMethodCallMessage)msg);
            }
        }

        [Fact]
        public void AdvancedSettingsAreSavedAndReadBackKeepingTheDownloadFolderAndLastSite()
        {
            var repository = locator.Get<IUpdaterSystemConfigurationRepository>();
            repository.Save(new DownloadConfiguration { DownloadSite1 = new DownloadSite(DownloadMethod.Ftp, "ftp://127.0.0.1/fm1/", "u1", "p1"), DownloadFolder = work });
            // Set so the test can check that saving the advanced settings keeps the last
            // successful site (the fm1 URI).
            repository.SetLastSuccessfulUri("ftp://127.0.0.1/fm1/");

            var viewModel = locator.Get<AdvancedSettingsViewModel>();
            // Initialize loads the saved settings into the properties, including site 1's
            // password.
            viewModel.Initialize();
            Assert.Equal("p1", viewModel.FmDownload1Password);
            // An http URL is saved as DownloadMethod.Http, as checked below.
            viewModel.FmDownload2Url = "http://127.0.0.1/fm2/";
            viewModel.MetaDownload1Url = "ftp://127.0.0.1/meta1/";
            viewModel.MetaDownload1User = "meta";
            viewModel.ExtensionsDownload2Url = "http://127.0.0.1/ext2/";
            viewModel.DatabaseBackupTimeout = 45;
            Assert.True(viewModel.CanSave);
            viewModel.Save();

            var model = locator.Get<IAdvancedSettingsModel>();
            var fm = model.GetFmConfig();
            Assert.Equal(work, fm.DownloadFolder);
            Assert.Equal("ftp://127.0.0.1/fm1/", fm.LastSuccessfulUri);
            Assert.Equal(DownloadMethod.Http, fm.DownloadSite2.DownloadMethod);
            // The extensions folder is derived from the FM download folder: work plus
            // "Extensions".
            Assert.Equal(Path.Combine(work, "Extensions"), model.GetExtensionsConfig().DownloadFolder);
            Assert.Equal("http://127.0.0.1/ext2/", model.GetExtensionsConfig().DownloadSite2.Uri);
            Assert.Equal(DownloadMethod.Ftp, model.GetMetaConfig().DownloadSite1.DownloadMethod);
            Assert.Equal("meta", model.GetMetaConfig().DownloadSite1.Username);
            Assert.Equal(45, model.GetDatabaseBackupTimeout());

            var again = locator.Get<AdvancedSettingsViewModel>();
            var changed = new List<string>();
            // Subscribed before Initialize, so the notifications raised while loading are caught.
            again.PropertyChanged += (s, e) => changed.Add(e.PropertyName);
            again.Initialize();
            Assert.Contains("DatabaseBackupTimeout", changed);
            Assert.Equal(new object[] { "http://127.0.0.1/fm2/", "ftp://127.0.0.1/meta1/", 45 }, new object[] { again.FmDownload2Url, again.MetaDownload1Url, again.DatabaseBackupTimeout });
            again.MetaDownload2Url = "file://elsewhere";
            Assert.False(again.CanSave);
        }

        [Fact]
        public void HistoryShowsAFailedRunWithItsItems()
        {
            var log = locator.Get<IProgressLogRepository>();
            // true is shown as a manual run and InstallOnly as an install, as checked below.
            var id = log.StartUpdate(new Version(9, 8, 7, 6), "started", true, UpdaterAction.InstallOnly);
            foreach (var step in new Action[] { () => log.LogProgress(id, "step"), () => log.LogError(id, "broken"), () => log.EndUpdate(id, "ended", false) })
            {
                // Each step is logged a little later than the one before, keeping the details in
                // the order start, progress, error, end.
                Thread.Sleep(20);
                step();
            }

            var model = locator.Get<IHistoryModel>();
            var run = model.GetAllProgressLogs().Single(x => x.Id == id);
            var item = new HistoryViewModel.UpdateHistoryItem(run);
            Assert.Equal(new[] { "9.8.7.6", I18N.HistoryTypeManual, I18N.HistoryStatusFailed, I18N.HistoryActionInstall },
                new[] { item.Version, item.Type, item.Status, item.Action });

            var details = new HistoryDetailsViewModel(model, null);
            details.Initialize(item);
            // The title is built from the version and the list item's own date text.
            Assert.Equal(I18N.HistoryDetailsTitle("9.8.7.6", item.DateText), details.Title);
            Assert.Equal(new[] { "started", "step", "broken", "ended" }, details.Items.Select(x => x.Text));
            Assert.Equal(new[] { I18N.HistoryDetailsStatusStart, I18N.HistoryDetailsStatusProgress, I18N.HistoryDetailsStatusError, I18N.HistoryDetailsStatusEnd },
                details.Items.Select(x => x.Status));
        }
    }
}
