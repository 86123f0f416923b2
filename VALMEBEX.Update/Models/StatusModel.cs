/*
 * Answers the status screen's questions by passing each one to its repository, checker or schedule
 * manager, and runs manual downloads, installs and extension runs. StartUpdate is the one method
 * with logic of its own: it may download, then takes the downloaded update and hands it to the
 * updater, opening and closing one progress-log entry per run. The updater's cancel state and its
 * change event pass through unchanged, except that this model becomes the event's sender.
 */
using System;
using VALMEBEX.Update.Common.DataObjects;
using VALMEBEX.Update.Common.Framework;
using VALMEBEX.Update.Common.Framework.I18N;
using VALMEBEX.Update.Common.Framework.Models;
using VALMEBEX.Update.Common.Utilities;
using VALMEBEX.Update.Extensions;
using VALMEBEX.Update.Import;
using VALMEBEX.Update.Repositories;
using VALMEBEX.Update.Utilities;

namespace VALMEBEX.Update.Models
{
    /// <summary>
    /// What the status screen shows and starts. A manual run is logged like the unattended one,
    /// marked manual; cancelling is relayed to the updater that installs.
    /// </summary>
    public class StatusModel : IStatusModel
    {
        private readonly ICheckCurrentVersion checkCurrentVersion;
        private readonly ICheckDownloadedVersion checkDownloadedVersion;
        private readonly ICheckForUpdate checkForUpdate;
        private readonly IUpdaterStatisticsRepository statisticsRepository;
        private readonly IUpdaterSystemConfigurationRepository systemConfigurationRepository;
        private readonly IScheduleManager scheduleManager;
        private readonly IDownloader downloader;
        private readonly IUpdater updater;
        private readonly IProgressModel progressModel;
        private readonly IProgressLogger progressLogger;
        private readonly IRunFmExtensions runFmExtensions;

        public event EventHandler OnCanCancelChange;

        public StatusModel(ICheckCurrentVersion checkCurrentVersion, ICheckDownloadedVersion checkDownloadedVersion, ICheckForUpdate checkForUpdate,
            IUpdaterStatisticsRepository statisticsRepository, IUpdaterSystemConfigurationRepository systemConfigurationRepository, IScheduleManager scheduleManager,
            IDownloader downloader, IUpdater updater, IProgressModel progressModel, IProgressLogger progressLogger, IRunFmExtensions runFmExtensions)
        {
            this.checkCurrentVersion = checkCurrentVersion;
            this.checkDownloadedVersion = checkDownloadedVersion;
            this.checkForUpdate = checkForUpdate;
            this.statisticsRepository = statisticsRepository;
            this.systemConfigurationRepository = systemConfigurationRepository;
            this.scheduleManager = scheduleManager;
            this.downloader = downloader;
            this.updater = updater;
            this.progressModel = progressModel;
            this.progressLogger = progressLogger;
            this.runFmExtensions = runFmExtensions;
            // The handler is copied to a local before the null check, so an unsubscribe between
            // the check and the call cannot leave it null. Listeners see this model as the sender,
            // not the updater.
            updater.OnCanCancelChange += (sender, e) =>
            {
                var handler = OnCanCancelChange;
                if (handler != null)
                {
                    handler(this, e);
                }
            };
        }

        private static I18NProperties I18N
        {
            get { return I18NProperties.Instance; }
        }

        public bool CanCancel
        {
            get { return updater.CanCancel; }
        }

        public void Cancel()
        {
            updater.Cancel();
        }

        /// <summary>
        /// Null when no installed FM is found.
        /// </summary>
        public string GetCurrentFmVersion()
        {
            var version = checkCurrentVersion.GetCurrentVersion();
            return version == null ? null : version.ToString(3);
        }

        /// <summary>
        /// As the console job installs it: the newest downloaded update, when it is newer than the
        /// installed FM; null otherwise.
        /// </summary>
        public FmUpdateFileInfo GetDownloadedUpdateVersion()
        {
            var local = checkDownloadedVersion.GetDownloadedVersionInfo();
            var current = checkCurrentVersion.GetCurrentVersion();
            return local == null || (current != null && local.VersionWithRevision <= current) ? null : local;
        }

        public DateTime? GetMostRecentCheckForUpdate()
        {
            return statisticsRepository.GetLastCheckTime();
        }

        public ILastSuccessfulUpdateInfo GetMostRecentUpdateTime()
        {
            return statisticsRepository.GetLastSuccessfulUpdateInfo();
        }

        public ScheduleInfo GetUpdateCheckSchedule()
        {
            return scheduleManager.GetUpdateSchedule();
        }

        /// <summary>
        /// What the scheduled run does; null when updates are disabled.
        /// </summary>
        public string GetUpdateModeDescription()
        {
            // Every UpdateMode value other than the two below gives null.
            switch (systemConfigurationRepository.Read().UpdateMode)
            {
                case UpdateMode.DownloadOnly:
                    return I18N.StatusScheduledUpdateModeDownload;
                case UpdateMode.DownloadAndInstall:
                    return I18N.StatusScheduledUpdateModeDownladAndInstall;
                default:
                    return null;
            }
        }

        public IFmNewVersionLookupResult GetUpdateVersion()
        {
            return checkForUpdate.LookupForNewVersion();
        }

        public DateTime SetLastCheckTime()
        {
            return statisticsRepository.SetLastCheckTime();
        }

        /// <summary>
        /// Downloads the update at uri unless only installing, then installs the newest downloaded
        /// update unless only downloading. Each run is one manual entry in the progress log.
        /// </summary>
        public Tuple<DownloadResult, InstallResult?> StartUpdate(string uri, UpdaterAction updaterAction)
        {
            // NotDownloaded stays the answer for InstallOnly. started records whether a
            // progress-log entry is open and still needs its EndUpdate.
            var downloadResult = DownloadResult.NotDownloaded;
            var started = false;
            try
            {
                if (updaterAction != UpdaterAction.InstallOnly)
                {
                    // The file name is the text after the last slash; with no slash, LastIndexOf
                    // gives -1 and the whole uri is used.
                    var remote = new FmUpdateFileInfo(new UpdateFileInfo(uri.Substring(uri.LastIndexOf('/') + 1), uri));
                    progressLogger.StartUpdate(remote.VersionWithRevision, I18N.ProgressLogStartManualUpdate(remote.PrintVersion), true, updaterAction);
                    started = true;
                    progressLogger.LogProgress(I18N.ProgressLogDownloadStarting(remote.PrintVersion));
                    // The percentage reports name the version downloaded.
                    progressModel.UpdateVersion = remote.PrintVersion;
                    // A null result from Download means failure. The entry ends with a
                    // download-only or an update message, as the action asks, and no install
                    // result is returned.
                    if (downloader.Download(uri) == null)
                    {
                        progressLogger.EndUpdate(updaterAction == UpdaterAction.DownloadOnly ? I18N.ProgressLogDownloadFailed(uri) : I18N.ProgressLogUpdateDownloadFailed, false);
                        return Tuple.Create(DownloadResult.DownloadFailed, (InstallResult?)null);
                    }
                    downloadResult = DownloadResult.Downloaded;
                    progressLogger.LogProgress(I18N.ProgressLogDownloadSuccessful);
                    if (updaterAction == UpdaterAction.DownloadOnly)
                    {
                        progressLogger.EndUpdate(I18N.ProgressLogNoInstallationPerformed, true);
                        return Tuple.Create(downloadResult, (InstallResult?)null);
                    }
                }

                // The install uses what GetDownloadedVersionInfo returns, not uri itself.
                var local = checkDownloadedVersion.GetDownloadedVersionInfo();
                if (local == null)
                {
                    // With InstallOnly and nothing downloaded, no entry was opened, so Failed is
                    // returned without writing to the log.
                    if (started)
                    {
                        progressLogger.LogError(I18N.ProgressLogLocalUpdateIsNullAfterSuccessfulDownload);
                        progressLogger.EndUpdate(I18N.ProgressLogUpdateError, false);
                    }
                    return Tuple.Create(downloadResult, (InstallResult?)InstallResult.Failed);
                }
                // InstallOnly opens its entry here, with the local version, because no download
                // opened one.
                if (!started)
                {
                    progressLogger.StartUpdate(local.VersionWithRevision, I18N.ProgressLogStartManualUpdate(local.PrintVersion), true, updaterAction);
                    started = true;
                }

                var result = updater.Update(local.RemoteFileInfo.Uri);
                // If Update throws, started is still true and the catch block ends the entry. Once
                // Update returns, started is cleared, so a throwing EndUpdate is not followed by a
                // second one.
                started = false;
                // Only Installed ends the entry as successful; RolledBack gets its own message,
                // and any other result logs as an error.
                progressLogger.EndUpdate(result == InstallResult.Installed ? I18N.ProgressLogUpdateSuccess : result == InstallResult.RolledBack ? I18N.ProgressLogUpdateRolledback : I18N.ProgressLogUpdateError, result == InstallResult.Installed);
                return Tuple.Create(downloadResult, (InstallResult?)result);
            }
            catch (Exception)
            {
                // A run that throws is still ended in the log.
                if (started)
                {
                    progressLogger.EndUpdate(I18N.ProgressLogUpdateError, false);
                }
                // A bare throw rethrows with the original stack trace.
                throw;
            }
        }

        public void RunExtensions()
        {
            // true marks this extensions run as manual in the progress log.
            runFmExtensions.Run(true);
        }
    }
}
