/*
 * Restores client folders from the backup subfolder inside each one. RestoreAllClientFolders takes
 * the valid folders from the repository, and RestoreClientFolders takes a caller's list; both run
 * RestoreFolder on each valid entry in order. RestoreMissingClientFilesInFolder calls
 * RestoreMissingFiles instead. Failures surface as ClientRestoreFailedException.
 */
using System.Collections.Generic;
using System.Linq;
using VALMEBEX.Update.Common.DataObjects;
using VALMEBEX.Update.Common.Exceptions;
using VALMEBEX.Update.Common.Framework.Logging;
using VALMEBEX.Update.Common.Utilities;
using VALMEBEX.Update.Repositories;

namespace VALMEBEX.Update.Utilities
{
    public class RestoreClientFiles : IRestoreClientFiles
    {
        #region Declarations

        private readonly IDirectoryBackupManager backupManager;
        private readonly IFmClientFolderRepository clientFolderRepository;
        private readonly IDirectory directory;
        private readonly IPath path;
        #endregion

        #region Constructor

        public RestoreClientFiles(IDirectoryBackupManager backupManager, IFmClientFolderRepository clientFolderRepository,
            IDirectory directory, IPath path)
        {
            this.backupManager = backupManager;
            this.clientFolderRepository = clientFolderRepository;
            this.directory = directory;
            this.path = path;
        }

        #endregion

        #region Methods

        public void RestoreAllClientFolders()
        {
            // ToList is needed for ForEach; the first folder that throws stops the loop, so the
            // folders after it are not restored.
            clientFolderRepository.GetFmClientFolders().Where(folder => folder.IsValid).ToList().ForEach(folder =>
                                                                                                             {
                                                                                                                 RestoreFolder(folder.FolderName);
                                                                                                             });
        }

        public void RestoreClientFolders(List<FmClientFolderInfo> folders)
        {
            // The IsValid filter is applied again to the caller's list, so invalid entries are
            // skipped even when they are passed in.
            folders.Where(folder => folder.IsValid).ToList().ForEach(folder =>
                                                       {
                                                           RestoreFolder(folder.FolderName);
                                                       });
        }

        public void RestoreMissingClientFilesInFolder(string folderName)
        {
            var backupFolder = path.Combine(folderName, "backup");

            // This exception carries the backup path, whereas the verify failure below carries the
            // folder path.
            if(!directory.Exists(backupFolder))
                throw new ClientRestoreFailedException(backupFolder);
 
            // Unlike RestoreFolder, this calls RestoreMissingFiles rather than Restore, then
            // verifies the same way.
            backupManager.RestoreMissingFiles(backupFolder, folderName);

            if(!backupManager.Verify(folderName, backupFolder, null))
                throw new ClientRestoreFailedException(folderName);

        }

        /// <summary>
        /// Restores one folder in full from its backup subfolder and verifies it; a missing backup
        /// or a failed verify throws with the folder path.
        /// </summary>
        private void RestoreFolder(string folderName)
        {
            var backupFolder = path.Combine(folderName, "backup");

            if (!directory.Exists(backupFolder))
                throw new ClientRestoreFailedException(folderName);

            // Restore whole backup
            backupManager.Restore(backupFolder, folderName);

            // Verify Restore
            if (!backupManager.Verify(folderName, backupFolder, null))
                throw new ClientRestoreFailedException(folderName);
        }

        #endregion
    }
}
