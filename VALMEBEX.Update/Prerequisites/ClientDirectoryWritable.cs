/*
 * Fails with an error naming the first valid client folder that the directory utility finds not
 * writable. Folders not marked valid are ignored, and if none are valid the check passes. Its
 * order value is 9.
 */
using System.Linq;
using VALMEBEX.Update.Common.Framework.Logging;
using VALMEBEX.Update.Common.Utilities;
using VALMEBEX.Update.Repositories;
using VALMEBEX.Update.Common.Framework.I18N;

namespace VALMEBEX.Update.Prerequisites
{
    public class ClientDirectoryWritable : Prerequisite
    {
        readonly IFmClientFolderRepository fmClientFolderRepository;
        readonly IDirectoryUtility directoryUtility;

        public ClientDirectoryWritable(IFmClientFolderRepository fmClientFolderRepository,
                                       IDirectoryUtility directoryUtility, ILog log) : base(log)
        {
            this.fmClientFolderRepository = fmClientFolderRepository;
            this.directoryUtility = directoryUtility;
            order = 9;
        }

        public override PrerequisiteResult CheckPrerequisiteFails()
        {
            // Evaluation is lazy, so write access is probed folder by folder and stops at the
            // first failure. The message names only that folder.
            var errorMessage = fmClientFolderRepository.GetFmClientFolders().Where(x => x.IsValid).ToList().Where(folder => !directoryUtility.HasWriteAccess(folder.FolderName)).Select(folder => I18N.PrerequisiteClientDirectoryWritableFail(folder.FolderName)).FirstOrDefault();

            if (errorMessage != null)
            {
                return new PrerequisiteResult { Message = errorMessage, Result = CheckResult.Error };
            }

            return new PrerequisiteResult();
        }
    }
}
