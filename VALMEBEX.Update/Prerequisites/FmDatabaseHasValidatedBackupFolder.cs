/*
 * Checks that database backups have a usable folder. It returns a warning rather than an error, so
 * Check lets it pass when warnings are ignored. The folder stored in the updater configuration is
 * tried first. If that folder is blank or invalid, the folder the database server is configured
 * with is validated as a fallback. A valid fallback clears the problem. Its order value is 3.
 */
using VALMEBEX.Update.Common.Framework.Logging;
using VALMEBEX.Update.Repositories;
using VALMEBEX.Update.Common.Framework.I18N;

namespace VALMEBEX.Update.Prerequisites
{
    public class FmDatabaseHasValidatedBackupFolder : Prerequisite
    {
        private readonly IFmServerRepository serverRepository;
        private readonly IUpdaterSystemConfigurationRepository systemConfiguration;

        public FmDatabaseHasValidatedBackupFolder(IFmServerRepository serverRepository, IUpdaterSystemConfigurationRepository systemConfiguration, ILog log)
            : base(log)
        {
            this.serverRepository = serverRepository;
            this.systemConfiguration = systemConfiguration;
            order = 3;
        }

        public override PrerequisiteResult CheckPrerequisiteFails()
        {
            var folderPath = systemConfiguration.Read().FmDatabaseBackupDirectory;
            var errorMessage = string.IsNullOrWhiteSpace(folderPath)
                                   ? I18N.PrerequisiteNoFmDatabaseBackupFolderConfigured 
                                   : serverRepository.ValidateDatabaseBackupFolder(folderPath);

            if (errorMessage != null)
            {
                errorMessage = string.Format("{0} : {1}", folderPath, errorMessage);
                var configuredServerBackupFolder = serverRepository.GetFmConfiguredBackupFolder();
                var configuredServerBackupFolderError = serverRepository.ValidateDatabaseBackupFolder(configuredServerBackupFolder);
                // A null from validation means the folder is valid. For example, if the stored
                // "D:\bk" fails with A and the server folder "E:\sql" fails with B, the message is
                // "D:\bk : A, E:\sql : B". If "E:\sql" validates, the message becomes null and the
                // check passes.
                errorMessage = configuredServerBackupFolderError != null ? string.Format("{0}, {1} : {2}", errorMessage, configuredServerBackupFolder, configuredServerBackupFolderError) : null;
            }

            if (errorMessage != null)
            {
                return new PrerequisiteResult { Message = I18N.PrerequisiteFmDatabaseBackupFolderError(errorMessage), Result = CheckResult.Warning};
            }

            return new PrerequisiteResult();
        }
    }
}
