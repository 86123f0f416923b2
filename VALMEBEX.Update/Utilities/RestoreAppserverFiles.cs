/*
 * Restores the application server folder from the backup subfolder inside it, either in full or
 * only for missing files. Both methods look the folder up again, require the backup to exist,
 * restore through IDirectoryBackupManager and then verify. Each failure is reported as
 * AppserverRestoreFailedException carrying the server folder path.
 */
using VALMEBEX.Update.Common.Exceptions;
using VALMEBEX.Update.Common.Utilities;
using VALMEBEX.Update.Common.Framework.Logging;

namespace VALMEBEX.Update.Utilities
{
    public class RestoreAppserverFiles : IRestoreAppserverFiles
    {
        #region Declarations

        private readonly IApplicationServer applicationServer;
        private readonly IPath path;
        private readonly IDirectory directory;
        private readonly IDirectoryBackupManager backupManager;
        #endregion

        #region Constructor

        public RestoreAppserverFiles(IApplicationServer applicationServer, IPath path, IDirectory directory, IDirectoryBackupManager backupManager)
        {
            this.applicationServer = applicationServer;
            this.path = path;
            this.directory = directory;
            this.backupManager = backupManager;
        }

        #endregion

        #region Methods

        public void RestoreAppserverFolder()
        {
            var appserverFolder = applicationServer.GetApplicationServerFolder();
            var backupFolder = path.Combine(appserverFolder, "backup");

            // Without a backup there is nothing to restore from, so this fails before any file is
            // touched.
            if (!directory.Exists(backupFolder))
                throw new AppserverRestoreFailedException(appserverFolder);

            // Restore whole backup
            backupManager.Restore(backupFolder, appserverFolder);

            // Verify receives the live folder first, the backup second and no third path; a false
            // result is treated like a failed restore.
            if (!backupManager.Verify(appserverFolder, backupFolder, null))
                throw new AppserverRestoreFailedException(appserverFolder);
        }

        public void RestoreMissingFilesInAppserverFolder()
        {
            var appserverFolder = applicationServer.GetApplicationServerFolder();
            var backupFolder = path.Combine(appserverFolder, "backup");

            if (!directory.Exists(backupFolder))
                throw new AppserverRestoreFailedException(appserverFolder);

            // Restore missing files
            backupManager.RestoreMissingFiles(backupFolder, appserverFolder);

            // Same check as the whole-folder restore, run after RestoreMissingFiles instead of
            // Restore.
            if (!backupManager.Verify(appserverFolder, backupFolder, null))
                throw new AppserverRestoreFailedException(appserverFolder);
        }

        #endregion
    }
}
