/*
 * Backs up and restores the database through a string progress callback. The IDbBackupInfo
 * returned by Backup is the value that Restore and ExistsDbBackup take.
 */
using System;
using VALMEBEX.Update.DataObjects;

namespace VALMEBEX.Update.Utilities
{
    public interface IDatabaseBackupManager
    {
        IDbBackupInfo Backup(Action<string> reportProgress);
        bool Restore(IDbBackupInfo dbBackupFolder, Action<string> reportProgress);
        bool ExistsDbBackup(IDbBackupInfo backupInfo);
    }
}
