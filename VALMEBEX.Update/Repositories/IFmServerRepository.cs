/*
 * Groups the server-side database operations: backup and restore with a string progress callback,
 * checks on connection, permission and space, backup folder lookups and validation, message
 * history cleanup, and index rebuild.
 */
using System;
using VALMEBEX.Update.DataObjects;

namespace VALMEBEX.Update.Repositories
{
    public interface IFmServerRepository
    {
        /// <summary>
        /// The IDbBackupInfo returned here is the same type that RestoreAll and ExistsDbBackup take
        /// back.
        /// </summary>
        IDbBackupInfo BackupAll(Action<string> reportProgress);
        bool RestoreAll(IDbBackupInfo dbBackupInfo, Action<string> reportProgress);

        bool CanConnect();
        bool HasPermission();
        int AvailableMBytes();
        int BackupSizeEstimate();
        bool ExistsDbBackup(IDbBackupInfo backupInfo);
        string ValidateDatabaseBackupFolder(string folderPath);
        string GetFmConfiguredBackupFolder();
      
        int GetNumberOfDeletableM96Messages();
        long GetTotalSizeOfDeletableM96Messages();
        int DeleteM96MessageHistory(int rowCount);
        void RebuildDocumentIndex();

    string SystemVendor();

    bool IsDatabaseToBigToUpdate();
  }
}
