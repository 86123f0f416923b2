/*
 * Fails when the server repository says the database is too big to update. Its order value is 2,
 * the same as the database disk space check.
 */
using System;
using VALMEBEX.Update.Common.Framework.Logging;
using VALMEBEX.Update.Repositories;

namespace VALMEBEX.Update.Prerequisites
{
    public class DatabaseNotCloseToMaximumSize : Prerequisite
    {
        readonly IFmServerRepository serverRepository;

        public DatabaseNotCloseToMaximumSize(IFmServerRepository serverRepository, ILog log) : base(log)
        {
            this.serverRepository = serverRepository;
            order = 2;
        }

        public override PrerequisiteResult CheckPrerequisiteFails()
        {
            try
            {
                return !serverRepository.IsDatabaseToBigToUpdate()
                           ? new PrerequisiteResult()
                           : new PrerequisiteResult {Message = I18N.PrerequisiteDatabaseNotCloseToMaximumSizeFail, Result = CheckResult.Error};
            }
            catch (Exception ex)
            {
                // A failure to measure the size is logged with its exception and produces the same
                // error as an oversized database. The update is therefore blocked rather than
                // allowed through.
                log.Trace(new UnableToCheckDatabaseSize(ex));

                return new PrerequisiteResult { Message = I18N.PrerequisiteDatabaseNotCloseToMaximumSizeFail, Result = CheckResult.Error };
            }
        }
    }
}
