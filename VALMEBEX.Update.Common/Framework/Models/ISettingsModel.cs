/*
 * Reads and saves the updater's general settings: the folders for database backups, downloads, the
 * FM application server and FM clients, the update mode, the schedule and whether clients get
 * disconnected. It also returns the download configuration, runs the prerequisite check as text
 * and validates a candidate database backup folder. FM client folders are kept as a list that
 * entries can be added to or removed from one at a time.
 */
using System;
using System.Collections.Generic;
using VALMEBEX.Update.Common.DataObjects;

namespace VALMEBEX.Update.Common.Framework.Models
{
    public interface ISettingsModel
    {
        string GetFmDatabaseBackupFolder();

        string GetDownloadFolder();

        string GetFmApplicationServerFolder();

        bool ShouldDisconnectClients();

        IList<FmClientFolderInfo> GetFmClientFolders();

        void RemoveFmClientFolder(FmClientFolderInfo fmClientFolder);

        FmClientFolderInfo SaveFmClientFolder(string selectedPath);

        UpdateMode GetUpdateMode();

        void SaveUpdateMode(UpdateMode mode);

        ScheduleInfo GetCurrentScheduleInfo();

        void SaveSchedule(ScheduleInfo info);

        void RemoveSchedule();

        IDownloadConfiguration GetConfig();

        string CheckPrerequisites();

        void SaveDownloadFolder(string folderPath);

        void SaveFmDataBaseBackupFolder(string folderPath);

        Tuple<string, bool, string> ValidateOrGetFmDbBackupFolder(string folderPath);

        void SaveShouldDisconnectClients(bool shouldDisconnectClients);
    }
}
