/*
 * Copies a directory into a backup folder and back by emptying the destination, then copying into
 * it. Verify compares folder checksums of the source and the backup. Only when they differ does it
 * compute them again with the last flag set and write both results to the debug log.
 */
using System;
using VALMEBEX.Update.Common.Utilities;
using VALMEBEX.Update.Exceptions;
using IDirectoryUtility = VALMEBEX.Update.Common.Utilities.IDirectoryUtility;

namespace VALMEBEX.Update.Utilities
{
    public class DirectoryBackupManager : IDirectoryBackupManager
    {
        private readonly IDirectoryUtility directory;
        private readonly IFolderChecksumHandler folderChecksumHandler;

        public DirectoryBackupManager(IDirectoryUtility directory, IFolderChecksumHandler folderChecksumHandler)
        {
            this.directory = directory;
            this.folderChecksumHandler = folderChecksumHandler;
        }

        public void Backup(string sourceDir, string destDir)
        {
            // Locked files abort the backup before anything in the destination is truncated.
            if (directory.HasLockedFiles(destDir))
            {
                throw new FileLockException(destDir);
            }
            try
            {
                // Any failure while truncating is wrapped with the destination path and the
                // original exception.
                directory.TruncateDirectoryDeleteEmptyDirectories(destDir);
            }
            catch (Exception e)
            {
                throw new TruncateDirectoryException(destDir, e);
            }
            // Copies with false. RestoreMissingFiles is the only method here that passes true.
            directory.Copy(sourceDir, destDir, false);
        }

        public bool Verify(string sourceDir, string backupDir, string skipFolderInBackupDir = null)
        {
            // backupDir sits in the same argument slot the backup side uses for
            // skipFolderInBackupDir. That keeps a backup folder nested in the source out of the
            // source checksum.
            var folderChecksumSourceDir = folderChecksumHandler.CalculateFolderChecksum(sourceDir, backupDir, false, false);
            var folderChecksumBackupDir = folderChecksumHandler.CalculateFolderChecksum(backupDir, skipFolderInBackupDir, false, false);
            var folderChecksumVerified = folderChecksumSourceDir == folderChecksumBackupDir;
            if (!folderChecksumVerified)
            {
                DebugLog(sourceDir, backupDir, skipFolderInBackupDir);
            }
            return folderChecksumVerified;
        }

        private void DebugLog(string sourceDir, string backupDir, string skipFolderInBackupDir)
        {
            // The checksums are recomputed only on a mismatch, with the last flag true, and the
            // results are logged as returned.
            var folderChecksumSourceDir = folderChecksumHandler.CalculateFolderChecksum(sourceDir, backupDir, false, true);
            var folderChecksumBackupDir = folderChecksumHandler.CalculateFolderChecksum(backupDir, skipFolderInBackupDir, false, true);
            DebugLogger.Log(string.Format("Source and destination directories do not match (skipping directory {0}).", skipFolderInBackupDir ?? "<none>"));
            DebugLogger.Log(string.Join(Environment.NewLine, new[] { folderChecksumSourceDir }));
            DebugLogger.Log(string.Join(Environment.NewLine, new[] { folderChecksumBackupDir }));
        }

        public void Restore(string sourceDir, string destDir)
        {
            // Unlike Backup, Restore does not check for locked files and does not wrap truncation
            // errors.
            directory.TruncateDirectoryDeleteEmptyDirectories(destDir);
            directory.Copy(sourceDir, destDir, false);
        }

        public void RestoreMissingFiles(string sourceDir, string destDir)
        {
            directory.Copy(sourceDir, destDir, true);
        }
    }
}
