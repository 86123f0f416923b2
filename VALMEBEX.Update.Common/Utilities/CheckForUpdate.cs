/*
 * Decides whether the update server offers something newer than what is installed or already
 * downloaded. It takes the higher of those two versions as the baseline and asks the download
 * client for the list of updates. On an Ok result it picks the newest listed update above the
 * baseline and stores it on the result. Otherwise it marks the result NoNewVersion or only traces,
 * and in every case it returns the client's own result object.
 */
namespace VALMEBEX.Update.Common.Utilities
{
    using DataObjects;
    using Framework.Logging;

    internal class CheckForUpdate : ICheckForUpdate
    {
        private readonly ICheckCurrentVersion checkCurrentVersion;

        private readonly ICheckDownloadedVersion checkDownloadedVersion;

        private readonly ILog log;

        private readonly IDownloadClient downloadClient;

        public CheckForUpdate(IDownloadClient downloadClient, ICheckCurrentVersion checkCurrentVersion, ICheckDownloadedVersion checkDownloadedVersion, ILog log)
        {
            this.checkCurrentVersion = checkCurrentVersion;
            this.checkDownloadedVersion = checkDownloadedVersion;
            this.log = log;
            this.downloadClient = downloadClient;
        }

        public IFmNewVersionLookupResult LookupForNewVersion()
        {
            var currentVersion = checkCurrentVersion.GetCurrentVersion();
            var downloadedVersion = checkDownloadedVersion.GetDownloadedVersion();
            // The baseline is whichever of installed and downloaded is higher. The current version
            // may be null, and Max then takes the downloaded one.
            var maxVersion = downloadedVersion != null ? Max(currentVersion, downloadedVersion) : currentVersion;
            FmUpdateFileInfo max = null;
            var updateFiles = downloadClient.ListUpdateFiles();
            if (updateFiles != null && updateFiles.Result == RemoteFileStatus.Ok)
            {
                foreach (var x in updateFiles.Updates)
                {
                    var version = x.VersionWithRevision;
                    // Each update that beats the running maximum raises it, so the final pick is
                    // the overall newest. For example, with baseline 1.3 and a list of 1.1, 1.5
                    // and 1.4, the pick is 1.5. If no baseline exists at all, the first listed
                    // update is taken first.
                    if (maxVersion == null || version > maxVersion)
                    {
                        maxVersion = version;
                        max = x;
                    }
                }

                if (max != null)
                {
                    updateFiles.NewerUpdate = max;
                }
                else
                {
                    // Updates were listed, but none was newer than the baseline, so the Ok status
                    // is downgraded on the same object the caller receives.
                    updateFiles.Result = RemoteFileStatus.NoNewVersion;
                    log.Trace(new NoNewUpdatesAvailable(currentVersion == null ? "" : currentVersion.ToString()), false);
                }
                
            }
            else
            {
                log.Trace(new NoUpdatesAvailable(currentVersion == null ? "" : currentVersion.ToString()), false);
            }

            // This can be null when the client returned null; callers get the same instance that
            // was mutated above.
            return updateFiles;
        }

        private static System.Version Max(System.Version v1, System.Version v2)
        {
            if (v1 == null)
            {
                return v2;
            }

            // On equal versions v2 is returned. Version.CompareTo(null) is positive, so a null v2
            // yields v1.
            if (v1.CompareTo(v2) <= 0)
            {
                return v2;
            }

            return v1;
        }
    }
}
