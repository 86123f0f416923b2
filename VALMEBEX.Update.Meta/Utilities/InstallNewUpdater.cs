namespace VALMEBEX.Update.Meta.Utilities
{
    using System.IO;
    using System.Linq;
    using Common;
    using Common.DataObjects;
    using Common.Utilities;
    using MetaRepositories;

    /// <summary>
    /// Installs the newest updater in the meta download folder so that the next start takes it:
    /// its meta updater goes to an update folder beside the meta updater's folder (named with the
    /// version), which the bootstrapper copies in on its next start; its updater plug-in replaces
    /// the one the bootstrapper loads, keeping that folder's database.
    /// </summary>
    public class InstallNewUpdater : IInstallNewUpdater
    {
        private readonly IMetaUpdaterSystemConfigurationRepository configurationRepository;
        private readonly IUnzip unzip;
        private readonly IDirectoryUtility directoryUtility;
        private readonly IDatabaseLocationUtility databaseLocationUtility;
        private readonly IDirectory directory;
        private readonly IPath path;

        public InstallNewUpdater(IMetaUpdaterSystemConfigurationRepository configurationRepository, IUnzip unzip,
            IDirectoryUtility directoryUtility, IDatabaseLocationUtility databaseLocationUtility, IDirectory directory, IPath path)
        {
            this.configurationRepository = configurationRepository;
            this.unzip = unzip;
            this.directoryUtility = directoryUtility;
            this.databaseLocationUtility = databaseLocationUtility;
            this.directory = directory;
            this.path = path;
        }

        public void Install()
        {
            var downloadFolder = MetaUpdater.GetDownloadFolder(configurationRepository.GetDownloadConfiguration());
            var update = directory.GetFiles(downloadFolder)
                .Select(x => new FmUpdateFileInfo(new UpdateFileInfo(Path.GetFileName(x), x)))
                .Where(x => x.VersionWithRevision != null)
                .OrderByDescending(x => x.VersionWithRevision)
                .FirstOrDefault();
            if (update == null)
            {
                return;
            }

            var folder = unzip.UnzipFileToDefaultDirectory(update.RemoteFileInfo.Uri);

            var metaUpdater = path.Combine(folder, FileLocations.FmUpdateMetaFolderName);
            if (directory.Exists(metaUpdater))
            {
                directoryUtility.CopyFiles(metaUpdater, path.Combine(FileLocations.FmUpdateBaseFolder, FileLocations.FmUpdateMetaFolderName + "." + update.VersionWithRevision));
                // The update folder gets the meta updater's database, which the copy keeps.
                databaseLocationUtility.CopyDatabaseToAllVersions(FileLocations.FmUpdateBaseFolder, FileLocations.FmUpdateMetaFolderName);
            }

            var fmUpdater = path.Combine(folder, FileLocations.FmUpdateFolderName);
            if (directory.Exists(fmUpdater))
            {
                if (directory.Exists(FileLocations.FmUpdateFolder))
                {
                    directoryUtility.TruncateDirectory(FileLocations.FmUpdateFolder, FileLocations.DatabaseFileName);
                }
                directoryUtility.CopyFiles(fmUpdater, FileLocations.FmUpdateFolder);
            }
        }
    }
}
