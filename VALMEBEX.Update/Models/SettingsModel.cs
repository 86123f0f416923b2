/*
 * Backs the settings screen by reading and writing updater configuration and by delegating to
 * collaborators. Client folders go through the client folder repository, scheduling goes through
 * the schedule manager, backup folder validation goes through the server repository, and the
 * prerequisite run goes through the prerequisite checker. Getters that read configuration call
 * Read on each use, so they return whatever was last saved.
 */
using System;
using System.Collections.Generic;
using VALMEBEX.Update.Common.DataObjects;
using VALMEBEX.Update.Common.Framework;
using VALMEBEX.Update.Common.Framework.Logging;
using VALMEBEX.Update.Common.Framework.Models;
using VALMEBEX.Update.Common.Utilities;
using VALMEBEX.Update.DataObjects;
using VALMEBEX.Update.Extensions;
using VALMEBEX.Update.Prerequisites;
using VALMEBEX.Update.Repositories;
using VALMEBEX.Update.Utilities;
using Directory = System.IO.Directory;
using File = System.IO.File;

namespace VALMEBEX.Update.Models
{
    public class SettingsModel : ISettingsModel
    {
        private readonly IUpdaterSystemConfigurationRepository systemConfigurationRepository;
        private readonly IApplicationServer applicationServer;
        private readonly IFmClientFolderRepository fmClientFolderRepository;
        private readonly IScheduleManager scheduleManager;
        private readonly ICheckPrerequisites checkPrerequisites;
        private readonly IFmServerRepository fmServerRepository;

        public SettingsModel(IUpdaterSystemConfigurationRepository systemConfigurationRepository, IApplicationServer applicationServer, IFmClientFolderRepository fmClientFolderRepository, IScheduleManager scheduleManager, ICheckPrerequisites checkPrerequisites, IFmServerRepository fmServerRepository)
        {
            this.systemConfigurationRepository = systemConfigurationRepository;
            this.applicationServer = applicationServer;
            this.fmClientFolderRepository = fmClientFolderRepository;
            this.scheduleManager = scheduleManager;
            this.checkPrerequisites = checkPrerequisites;
            this.fmServerRepository = fmServerRepository;
        }

        public string GetFmDatabaseBackupFolder()
        {
            return systemConfigurationRepository.Read().FmDatabaseBackupDirectory;
        }

        public string GetDownloadFolder()
        {
            return systemConfigurationRepository.Read().UpdateConfiguration.DownloadFolder;
        }

        public string GetFmApplicationServerFolder()
        {
            return applicationServer.GetApplicationServerFolder();
        }

        public bool ShouldDisconnectClients()
        {
            return systemConfigurationRepository.Read().ShouldDisconnectClients;
        }

        public IList<FmClientFolderInfo> GetFmClientFolders()
        {
            return fmClientFolderRepository.GetFmClientFolders();
        }

        public void RemoveFmClientFolder(FmClientFolderInfo fmClientFolder)
        {
            fmClientFolderRepository.RemoveFolder(fmClientFolder);
        }

        public UpdateMode GetUpdateMode()
        {
            return systemConfigurationRepository.Read().UpdateMode;
        }

        public void SaveUpdateMode(UpdateMode mode)
        {
            systemConfigurationRepository.Save(mode);
        }

        public ScheduleInfo GetCurrentScheduleInfo()
        {
            return scheduleManager.GetUpdateSchedule();
        }

        public IDownloadConfiguration GetConfig()
        {
            return systemConfigurationRepository.Read().UpdateConfiguration;
        }

        public string CheckPrerequisites()
        {
            // Runs the prerequisite check with the arguments 1, true and the ExcludeFromUi tag,
            // and returns the checker's text report unchanged.
            return checkPrerequisites.CheckWithFailureReportlet(1, true, FilterTag.ExcludeFromUi);
        }

        IUpdaterConfiguration GetSystemConfiguration()
        {
            return systemConfigurationRepository.Read();
        }

        public void SaveSchedule(ScheduleInfo info)
        {
            scheduleManager.CreateSchedule(info);
        }

        public void RemoveSchedule()
        {
            scheduleManager.RemoveSchedule();
        }

        public FmClientFolderInfo SaveFmClientFolder(string selectedPath)
        {
            return fmClientFolderRepository.AddFolder(selectedPath);
        }

        public void SaveDownloadFolder(string folderPath)
        {
            // Starting from the stored configuration means only DownloadFolder changes. The other
            // fields of the update configuration are written back with the values they already
            // had.
            var systemConfiguration = systemConfigurationRepository.Read();
            systemConfiguration.UpdateConfiguration.DownloadFolder = folderPath;
            systemConfigurationRepository.Save(systemConfiguration.UpdateConfiguration);
        }

        public void SaveFmDataBaseBackupFolder(string folderPath)
        {
            systemConfigurationRepository.SaveFmDatabaseBackupFolder(folderPath);
        }
        
        /// <summary>
        /// Returns (path, isValid, error). The server repository validates a non-blank path and
        /// signals success with null. A blank path is replaced by the folder the database server
        /// itself is configured with, and one recursive call validates that folder. The recursion
        /// only happens with a non-blank path, so it stops after one level. If the server reports
        /// no folder either, error stays null and the result is (blank path, true, null). For
        /// example, passing "" when the server folder is "E:\Backup" returns "E:\Backup" with that
        /// folder's validation outcome.
        /// </summary>
        public Tuple<string, bool, string> ValidateOrGetFmDbBackupFolder(string folderPath)
        {
            string error=null;
            if (!string.IsNullOrWhiteSpace(folderPath))
            {
                error = fmServerRepository.ValidateDatabaseBackupFolder(folderPath);
            }
            else
            {
                folderPath = fmServerRepository.GetFmConfiguredBackupFolder();
                if (!string.IsNullOrWhiteSpace(folderPath))
                {
                    return ValidateOrGetFmDbBackupFolder(folderPath);
                }
            }
            return new Tuple<string, bool, string>(folderPath, error == null, error);
        }

        public void SaveShouldDisconnectClients(bool shouldDisconnectClients)
        {
            systemConfigurationRepository.SaveShouldDisconnectClients(shouldDisconnectClients);
        }
    }
}
