/*
 * Reports an error when a valid client folder contains locked files, and names that folder in the
 * message. When the configuration says clients should be disconnected, the check is skipped and
 * passes. Its order value is 10.
 */
using System.Linq;
using VALMEBEX.Update.Common.Framework.Logging;
using VALMEBEX.Update.Common.Utilities;
using VALMEBEX.Update.Repositories;
using VALMEBEX.Update.Common.Framework.I18N;

namespace VALMEBEX.Update.Prerequisites
{
    public class ClientDirectoryHasNoLockedFiles : Prerequisite
    {
        readonly IFmClientFolderRepository fmClientFolderRepository;
        readonly IDirectoryUtility directoryUtility;
        readonly IUpdaterSystemConfigurationRepository systemConfigurationRepository;

        public ClientDirectoryHasNoLockedFiles(IFmClientFolderRepository fmClientFolderRepository,
                                               IDirectoryUtility directoryUtility, ILog log,
                                               IUpdaterSystemConfigurationRepository systemConfigurationRepository)
            : base(log)
        {
            this.fmClientFolderRepository = fmClientFolderRepository;
            this.directoryUtility = directoryUtility;
            this.systemConfigurationRepository = systemConfigurationRepository;
            order = 10;
        }

        public override PrerequisiteResult CheckPrerequisiteFails()
        {
            if (systemConfigurationRepository.Read().ShouldDisconnectClients) return new PrerequisiteResult();

            // ToList fixes the set of valid folders first. The lock test then runs lazily, and
            // FirstOrDefault stops at the first locked folder, so only that folder is named and
            // later folders are not tested. With no valid folders the message is null and the
            // check passes.
            var errorMessage = fmClientFolderRepository.GetFmClientFolders().Where(x => x.IsValid).ToList().Where(folder => directoryUtility.HasLockedFiles(folder.FolderName)).Select(folder => I18N.PrerequisiteClientDirectoryHasLockedFiles(folder.FolderName)).FirstOrDefault();

            if (errorMessage != null)
            {
                return new PrerequisiteResult { Message = errorMessage, Result = CheckResult.Error };
            }

            return new PrerequisiteResult();
        }
    }
}
