/*
 * Fails with an error when the free space reported for the application server folder is not larger
 * than the estimated update size. If any step throws, the problem is logged and the check passes.
 */
using VALMEBEX.Update.Common.Framework.Logging;
using VALMEBEX.Update.Common.Utilities;
using VALMEBEX.Update.Utilities;
using System;

namespace VALMEBEX.Update.Prerequisites
{
    public class SufficientDiskSpaceOnAppServer : Prerequisite
    {
        private readonly IApplicationServer applicationServer;
        private readonly IDirectory directory;

        public SufficientDiskSpaceOnAppServer(IApplicationServer applicationServer, IDirectory directory, ILog log) : base(log)
        {
            this.applicationServer = applicationServer;
            this.directory = directory;
        }

        public override PrerequisiteResult CheckPrerequisiteFails()
        {
            try
            {
                var appServer = applicationServer.GetApplicationServerFolder();
                var diskSpaceAvailable = directory.GetFreeSpace(appServer);
                
                // Need an estimate of update size. It is now estimated to 5 times the app server folder size.
                var estimatedUpdateSize = directory.GetSize(appServer)*5;
                // The estimate never drops below 51916800. A folder size of 8000000 gives
                // 40000000, which is raised to 51916800. A folder size of 20000000 gives
                // 100000000, which is kept. Free space exactly equal to the estimate still fails.
                estimatedUpdateSize = estimatedUpdateSize > 51916800L ? estimatedUpdateSize : 51916800L;

                if (diskSpaceAvailable <= estimatedUpdateSize)
                {
                    return new PrerequisiteResult
                    {
                        Message = I18N.PrerequisiteSufficienetDiskSpaceOnAppServerFail,
                        Result = CheckResult.Error
                    };
                }
            }
            catch(Exception e)
            {
                // Only the stack trace goes into the logged message, and control then falls
                // through to the passing result.
                log.Trace(new PrerequisiteInformation(I18N.PrerequisiteUnableToDetermineFreeSpace(e.StackTrace)));
            }

            return new PrerequisiteResult();
        }
    }
}
