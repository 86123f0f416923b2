using System.Linq;
using VALMEBEX.Update.Common.Framework.Logging;
using VALMEBEX.Update.Repositories;
using VALMEBEX.Update.Common.Utilities;

namespace VALMEBEX.Update.Prerequisites
{
    /// <summary>
    /// Performs a check that the fmclient directory doesn't contain any subfolders
    /// since this would signify that something is really broken, or at least that some
    /// weird functionality that have not been accounted for is used
    /// </summary>
    public class ClientDirectoryHasNoSubDirs : Prerequisite
    {
        private readonly IFmClientFolderRepository fmClientFolderRepository;
        private readonly IDirectoryUtility directoryUtility;

        public ClientDirectoryHasNoSubDirs(
            IFmClientFolderRepository fmClientFolderRepository,
            IDirectoryUtility directoryUtility,
            ILog log) : base(log)
        {
            this.fmClientFolderRepository = fmClientFolderRepository;
            this.directoryUtility = directoryUtility;
            // Sets where this check runs among the prerequisites; the shown values are 4, 5, 6 and
            // 10, and this one is the highest.
            order = 10;
        }

        public override PrerequisiteResult CheckPrerequisiteFails()
        {
            // Only folders marked valid are scanned, so an invalid client folder never raises this
            // warning; no folders at all also passes.
            foreach (var fmClientFolder in fmClientFolderRepository.GetFmClientFolders()
                .Where(x => x.IsValid).ToList())
            {
                //fmclientdir contains sub directories
                if (directoryUtility.HasSubDirectories(fmClientFolder.FolderName, new[]{"backup", "locales", "swiftshader"}))
                {
                    // The first client folder with unexpected subfolders stops the scan and gives
                    // a Warning, not an Error, so the other client folders are not reported.
                    return new PrerequisiteResult()
                    {
                        Message = I18N.PrerequisiteClientDirectoryContainsSubdirectoriesFail(fmClientFolder.FolderName),
                        Result = CheckResult.Warning
                    };
                }
            }

            //fmclient is empty or no sub dirs contained
            return new PrerequisiteResult();
        }
    }
}
