namespace VALMEBEX.Update.Meta
{
    using System;
    using System.Linq;
    using Common;
    using Common.DataObjects;
    using Common.Framework.I18N;
    using Common.Framework.Logging;
    using Common.Utilities;
    using MetaRepositories;
    using Utilities;

    /// <summary>
    /// Looks for a newer updater on the meta download sites, as the updater looks for FM updates:
    /// the newest file listed that is newer than the installed updater is downloaded into the meta
    /// download folder, unzipped and verified against its checksum file, then installed.
    /// </summary>
    public class MetaUpdater : IMetaUpdater
    {
        private readonly IMetaUpdaterSystemConfigurationRepository configurationRepository;
        private readonly IDownloadClient downloadClient;
        private readonly ICheckAssemblyVersion checkAssemblyVersion;
        private readonly IUnzip unzip;
        private readonly IDownloadVerifier downloadVerifier;
        private readonly IInstallNewUpdater installNewUpdater;
        private readonly IDirectory directory;
        private readonly IPath path;
        private readonly ILog log;

        public MetaUpdater(IMetaUpdaterSystemConfigurationRepository configurationRepository, IDownloadClient downloadClient,
            ICheckAssemblyVersion checkAssemblyVersion, IUnzip unzip, IDownloadVerifier downloadVerifier,
            IInstallNewUpdater installNewUpdater, IDirectory directory, IPath path, ILog log)
        {
            this.configurationRepository = configurationRepository;
            this.downloadClient = downloadClient;
            this.checkAssemblyVersion = checkAssemblyVersion;
            this.unzip = unzip;
            this.downloadVerifier = downloadVerifier;
            this.installNewUpdater = installNewUpdater;
            this.directory = directory;
            this.path = path;
            this.log = log;
        }

        /// <summary>
        /// True when a newer updater was installed; false when there is none or it could not be
        /// fetched or verified.
        /// </summary>
        public bool Update()
        {
            var configuration = configurationRepository.GetDownloadConfiguration();
            var lookup = downloadClient.ListUpdateFiles(configuration);
            if (lookup.Result != RemoteFileStatus.Ok)
            {
                return false;
            }

            // Without a readable updater there is nothing to compare with, and nothing is updated.
            var currentVersion = GetUpdaterVersion();
            if (currentVersion == null)
            {
                return false;
            }

            var newer = lookup.Updates
                .Where(x => x.VersionWithRevision > currentVersion)
                .OrderByDescending(x => x.VersionWithRevision)
                .FirstOrDefault();
            if (newer == null)
            {
                return false;
            }

            var downloadFolder = GetDownloadFolder(configuration);
            if (!directory.Exists(downloadFolder))
            {
                directory.CreateDirectory(downloadFolder);
            }
            var localFile = path.Combine(downloadFolder, newer.RemoteFileInfo.Filename);
            if (!Download(configuration, newer.RemoteFileInfo, localFile) || !downloadVerifier.VerifyDownload(unzip.UnzipFileToDefaultDirectory(localFile)))
            {
                return false;
            }

            installNewUpdater.Install();
            log.Verbose(I18NProperties.Instance.MetaupdaterMetaUpdateUpdated);
            return true;
        }

        /// <summary>
        /// The configured meta download folder, or VALMEBEX.Update.Meta in the temp folder when
        /// none is configured.
        /// </summary>
        internal static string GetDownloadFolder(IDownloadConfiguration configuration)
        {
            return string.IsNullOrWhiteSpace(configuration.DownloadFolder)
                ? System.IO.Path.Combine(System.IO.Path.GetTempPath(), FileLocations.FmUpdateMetaFolderName)
                : configuration.DownloadFolder;
        }

        /// <summary>
        /// The version of the installed updater plug-in, or null when it cannot be read.
        /// </summary>
        private Version GetUpdaterVersion()
        {
            try
            {
                return checkAssemblyVersion.GetAssemblyVersion(FileLocations.FmUpdateAssembly);
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// The site the file is listed on first, then the other site; the site that gave it is
        /// remembered.
        /// </summary>
        private bool Download(IDownloadConfiguration configuration, UpdateFileInfo file, string localFile)
        {
            var sites = new[] { configuration.DownloadSite1, configuration.DownloadSite2 }
                .Where(x => x != null && !string.IsNullOrEmpty(x.Uri))
                .OrderBy(x => file.Uri.StartsWith(x.Uri.TrimEnd('/') + "/", StringComparison.OrdinalIgnoreCase) ? 0 : 1);
            foreach (var site in sites)
            {
                try
                {
                    downloadClient.DownloadFile(site, file.Filename, localFile, null);
                    configurationRepository.SetLastSuccessfulUri(site.Uri);
                    return true;
                }
                catch (Exception e)
                {
                    log.Verbose(string.Format("Unable to download {0} from {1}: {2}", file.Filename, site.Uri, e.Message));
                }
            }

            return false;
        }
    }
}
