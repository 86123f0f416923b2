/*
 * Fails with an error unless the server repository confirms database permissions. Its order value
 * is 1, the lowest explicit value among these checks.
 */
using System;
using VALMEBEX.Update.Common.Framework.Logging;
using VALMEBEX.Update.Repositories;

namespace VALMEBEX.Update.Prerequisites
{
    public class SufficientPermissionsOnDatabase : Prerequisite
    {
        private readonly IFmServerRepository serverRepository;

        public SufficientPermissionsOnDatabase(IFmServerRepository serverRepository, ILog log) : base(log)
        {
            this.serverRepository = serverRepository;
            order = 1;
        }

        public override PrerequisiteResult CheckPrerequisiteFails()
        {
            var result = false;
            try
            {
                result = serverRepository.HasPermission();
            }
            catch (Exception ex)
            {
                // A thrown exception is logged and leaves result false, so a permission that
                // cannot be verified counts as missing.
                log.Trace(new UnableToCheckDatabasePermissions(ex));
            }

            if (!result)
            {
                return new PrerequisiteResult { Message = I18N.PrerequisiteSufficientPermissionsOnDataBaseFail, Result = CheckResult.Error };
            }

            return new PrerequisiteResult();
        }
    }
}
