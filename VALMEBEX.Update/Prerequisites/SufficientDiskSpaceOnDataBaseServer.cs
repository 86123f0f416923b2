/*
 * Compares the megabytes available on the database server with the backup size estimate plus 30%,
 * truncated to an int. Its order value is 2.
 */
using System;
using VALMEBEX.Update.Common.Framework.Logging;
using VALMEBEX.Update.Repositories;

namespace VALMEBEX.Update.Prerequisites
{
    public class SufficientDiskSpaceOnDataBaseServer : Prerequisite
    {
        readonly IFmServerRepository serverRepository;

        public SufficientDiskSpaceOnDataBaseServer(IFmServerRepository serverRepository, ILog log) : base(log)
        {
            this.serverRepository = serverRepository;
            order = 2;
        }

        public override PrerequisiteResult CheckPrerequisiteFails()
        {
            int available;
            int size;
            try
            {
                available = serverRepository.AvailableMBytes();
                size = (int)(serverRepository.BackupSizeEstimate()*1.3);
            }
            catch (Exception ex)
            {
                // If either repository query throws, the exception is logged and the check fails.
                log.Trace(new UnableToCheckDatabaseDiskSpace(ex));

                return new PrerequisiteResult { Message = I18N.PrerequisiteSufficientDiskSpaceOnDataBaseServerFail, Result = CheckResult.Error };
            }

            // For example, an estimate of 1000 requires 1300. Having 1301 available passes, and
            // having 1300 fails. Zero or negative availability counts as unknown: it is logged as
            // inconclusive and passes with the message "Inconclusive pass".
            if (available > 0)
            {
                return available > size
                           ? new PrerequisiteResult()
                           : new PrerequisiteResult { Message = I18N.PrerequisiteSufficientDiskSpaceOnDataBaseServerFail, Result = CheckResult.Error };

            }

            log.Trace(new PrerequisiteInformation(I18N.PrerequisiteTestInconclusivePass(I18N.PrerequisiteSufficientDiskSpaceOnDataBaseServerFail)));
            return new PrerequisiteResult { Message = "Inconclusive pass", Result = CheckResult.Ok };
        }
    }
}
