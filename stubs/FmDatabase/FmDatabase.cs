// Stand-in for the FM database on SQL Server, which cannot run here: it answers at
// IFmServerRepository for a database that is one file, and keeps each backup as a copy of that
// file in the updater's configured backup folder, so backup, existence check and restore are real
// file work. The M9.6 message history is empty.
using System;
using System.IO;
using VALMEBEX.Update.Common.Framework.I18N;
using VALMEBEX.Update.Common.Utilities;
using VALMEBEX.Update.DataObjects;
using VALMEBEX.Update.Repositories;

namespace VALMEBEX.Update.Stubs
{
    public class FmDatabase : IFmServerRepository
    {
        private readonly string databaseFile;
        private readonly IUpdaterSystemConfigurationRepository systemConfigurationRepository;

        public FmDatabase(string databaseFile, IUpdaterSystemConfigurationRepository systemConfigurationRepository)
        {
            this.databaseFile = Path.GetFullPath(databaseFile);
            this.systemConfigurationRepository = systemConfigurationRepository;
        }

        private static I18NProperties I18N
        {
            get { return I18NProperties.Instance; }
        }

        private string Name
        {
            get { return Path.GetFileNameWithoutExtension(databaseFile); }
        }

        public IDbBackupInfo BackupAll(Action<string> reportProgress)
        {
            var folder = systemConfigurationRepository.Read().FmDatabaseBackupDirectory;
            folder = string.IsNullOrWhiteSpace(folder) ? GetFmConfiguredBackupFolder() : folder;
            Directory.CreateDirectory(folder);
            var created = DateTime.Now;
            var backupFile = Path.Combine(folder, string.Format("{0}_{1:yyyyMMddHHmmss}.bak", Name, created));
            reportProgress(I18N.BackupProgressBackingUpDatabase(Name));
            File.Copy(databaseFile, backupFile, true);
            return new DbBackupInfo(Name, backupFile, null, created);
        }

        public bool RestoreAll(IDbBackupInfo dbBackupInfo, Action<string> reportProgress)
        {
            if (!ExistsDbBackup(dbBackupInfo))
            {
                return false;
            }
            reportProgress(I18N.BackupProgressRestoringDatabase(Name));
            File.Copy(dbBackupInfo.DatabaseBackupFile, databaseFile, true);
            return true;
        }

        public bool CanConnect()
        {
            return File.Exists(databaseFile);
        }

        /// <summary>
        /// Whether the database file can be opened for writing.
        /// </summary>
        public bool HasPermission()
        {
            try
            {
                using (File.Open(databaseFile, FileMode.Open, FileAccess.ReadWrite))
                {
                    return true;
                }
            }
            catch (IOException)
            {
                return false;
            }
            catch (UnauthorizedAccessException)
            {
                return false;
            }
        }

        /// <summary>
        /// Free space of the drive that holds the database file, in MB.
        /// </summary>
        public int AvailableMBytes()
        {
            return (int)(new DirectoryWrapper().GetFreeSpace(databaseFile) / 1048576);
        }

        public int BackupSizeEstimate()
        {
            return (int)(new FileInfo(databaseFile).Length / 1048576);
        }

        public bool ExistsDbBackup(IDbBackupInfo backupInfo)
        {
            return backupInfo != null && File.Exists(backupInfo.DatabaseBackupFile);
        }

        public string ValidateDatabaseBackupFolder(string folderPath)
        {
            if (string.IsNullOrWhiteSpace(folderPath))
            {
                return I18N.SettingsNoFmDatabaseBackupFolderConfiguration;
            }
            try
            {
                Directory.CreateDirectory(folderPath);
                return null;
            }
            catch (Exception e)
            {
                return e.Message;
            }
        }

        public string GetFmConfiguredBackupFolder()
        {
            return Path.Combine(Path.GetDirectoryName(databaseFile), "Backup");
        }

        public int GetNumberOfDeletableM96Messages()
        {
            return 0;
        }

        public long GetTotalSizeOfDeletableM96Messages()
        {
            return 0;
        }

        public int DeleteM96MessageHistory(int rowCount)
        {
            return 0;
        }

        public void RebuildDocumentIndex()
        {
        }

        public string SystemVendor()
        {
            return "FM database stand-in";
        }

        /// <summary>
        /// The file's size against the limit that FmServerRepository applies.
        /// </summary>
        public bool IsDatabaseToBigToUpdate()
        {
            return BackupSizeEstimate() > FmServerRepository.ExpressMaxMBytes * 0.9;
        }
    }
}
