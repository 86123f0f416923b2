/*
 * Checks that the application server folder can be written to, giving an Error result when the
 * folder cannot be located or has no write access. When the folder is found and writable, it
 * returns a default PrerequisiteResult with no message or result set. The inherited order value is
 * 4, the same as the check that the folder has no subfolders.
 */
using VALMEBEX.Update.Common.Framework.Logging;
using VALMEBEX.Update.Common.Utilities;
using VALMEBEX.Update.Utilities;

namespace VALMEBEX.Update.Prerequisites
{
    /// <summary>
    /// Performs a check that the app server directory can be written to
    /// </summary>
    public class AppServerDirectoryWritable : Prerequisite
    {
        private readonly IApplicationServer applicationServer;
        private readonly IDirectoryUtility directoryUtility;

        public AppServerDirectoryWritable(
            IApplicationServer applicationServer,
            IDirectoryUtility directoryUtility,
            ILog log) : base(log)
        {
            this.applicationServer = applicationServer;
            this.directoryUtility = directoryUtility;
            order = 4;
        }

        public override PrerequisiteResult CheckPrerequisiteFails()
        {
            var appServerFolder = applicationServer.GetApplicationServerFolder();
            // A null folder is reported as its own error before the write test, which would
            // otherwise have no path to test.
            if (appServerFolder == null)
            {
                return new PrerequisiteResult()
                {
                    Message = I18N.PrerequisiteAppServerDirectoryFoundFail,
                    Result = CheckResult.Error
                };
            }

            // The decision on write access is left entirely to the directory utility.
            if(directoryUtility.HasWriteAccess(appServerFolder))
            {
                return new PrerequisiteResult();
            }
            return new PrerequisiteResult()
            {
                Message = I18N.PrerequisiteAppServerDirectoryWritableFail(appServerFolder),
                Result = CheckResult.Error
            };
        }
    }
}
