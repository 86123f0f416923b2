/*
 * Fails with an error when the server repository reports that it cannot connect to the database.
 * Exceptions from CanConnect are not caught here, so they reach the caller of Check. The order
 * stays at the default 0.
 */
using VALMEBEX.Update.Common.Framework.Logging;
using VALMEBEX.Update.Repositories;
using VALMEBEX.Update.Common.Framework.I18N;

namespace VALMEBEX.Update.Prerequisites
{
    public class DatabaseConnectionAvailable : Prerequisite
    {
        readonly IFmServerRepository fmServerRepository;

        public DatabaseConnectionAvailable(IFmServerRepository fmServerRepository, ILog log) : base(log)
        {
            this.fmServerRepository = fmServerRepository;
        }

        public override PrerequisiteResult CheckPrerequisiteFails()
        {
            if (!fmServerRepository.CanConnect())
            {
                return new PrerequisiteResult { Message = I18N.PrerequisiteDatabaseConnectionAvailableFail, Result = CheckResult.Error };
            }

            return new PrerequisiteResult();
        }
    }
}
