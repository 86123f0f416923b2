/*
 * Backs up and restores directories, can restore only the missing files, and verifies a backup
 * against its source, optionally skipping one folder inside the backup.
 */
namespace VALMEBEX.Update.Utilities
{
  public interface IDirectoryBackupManager
  {
    void Backup(string sourceDir, string destDir);
    void Restore(string sourceDir, string destDir);
    void RestoreMissingFiles(string sourceDir, string destDir);
    bool Verify(string sourceDir, string backupDir, string skipFolderInBackupDir = null);
  }
}
