/*
 * Passes backup, restore and backup-existence checks straight to the server repository, handing
 * the progress callback on unchanged. The IDbBackupInfo returned by Backup is the same type
 * Restore and ExistsDbBackup take.
 */
using System;
using VALMEBEX.Update.DataObjects;
using VALMEBEX.Update.Repositories;

namespace VALMEBEX.Update.Utilities
{
    public class DatabaseBackupManager : IDatabaseBackupManager
    {
        private readonly IFmServerRepository fmServerRepository;

        public DatabaseBackupManager(IFmServerRepository fmServerRepository)
        {
            this.fmServerRepository = fmServerRepository;
        }

        public IDbBackupInfo Backup(Action<string> reportProgress)
        {
            return fmServerRepository.BackupAll(reportProgress);
        }

        public bool Restore(IDbBackupInfo dbBackupFolder, Action<string> reportProgress)
        {
            // The boolean result is the repository's own success flag. This class adds no checks.
            return fmServerRepository.RestoreAll(dbBackupFolder, reportProgress);
        }

        public bool ExistsDbBackup(IDbBackupInfo backupInfo)
        {
            return fmServerRepository.ExistsDbBackup(backupInfo);
        }
    }
}
