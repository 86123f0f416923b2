using VALMEBEX.Update.Common.Framework.Logging;
using VALMEBEX.Update.Common.Utilities;
using VALMEBEX.Update.Utilities;

namespace VALMEBEX.Update.Prerequisites
{
    /// <summary>
    /// Performs a check that the app server directory doesn't contain any subfolders
    /// since this would signify that something is really broken, or at least that some
    /// weird functionality that have not been accounted for is used
    /// </summary>
    public class AppServerDirectoryHasNoSubDirs : Prerequisite
    {
        private readonly IApplicationServer applicationServer;
        private readonly IDirectoryUtility directoryUtility;

        public AppServerDirectoryHasNoSubDirs(
            IApplicationServer applicationServer,
            IDirectoryUtility directoryUtility, 
            ILog log) : base(log)
        {
            this.applicationServer = applicationServer;
            this.directoryUtility = directoryUtility;
            // This shares order 4 with the writable check, so the relative order of those two is
            // not set by this value.
            order = 4;
        }

        public override PrerequisiteResult CheckPrerequisiteFails()
        {
            // A null folder means the server directory could not be located, which is reported as
            // an Error before any directory call is made with it.
            var appServerFolder = applicationServer.GetApplicationServerFolder();

            if (appServerFolder == null)
            {
                return new PrerequisiteResult()
                {
                    Message = I18N.PrerequisiteAppServerDirectoryFoundFail,
                    Result = CheckResult.Error
                };
            }
            //app server dir is empty
            if (!directoryUtility.HasSubDirectories(appServerFolder, new[]{"backup"}))
            {
                // The "backup" folder is passed as an allowed name, so a server folder holding
                // only it, or nothing, passes.
                return new PrerequisiteResult();
            }
            //appserver dir contains sub directories
            return new PrerequisiteResult()
            {
                Message = I18N.PrerequisiteAppServerDirectoryContainsSubdirectoriesFail(appServerFolder),
                Result = CheckResult.Error
            };
        }
    }
}
