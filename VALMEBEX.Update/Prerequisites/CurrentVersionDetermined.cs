/*
 * Fails with an error when GetCurrentVersion returns null. Any returned version passes, including
 * 0.0.0.0. No order value is set, so Order reports the int default of 0.
 */
using VALMEBEX.Update.Common.Framework.Logging;
using VALMEBEX.Update.Common.Utilities;

namespace VALMEBEX.Update.Prerequisites
{
    public class CurrentVersionDetermined : Prerequisite
    {
        readonly ICheckCurrentVersion checkCurrentVersion;

        public CurrentVersionDetermined(ICheckCurrentVersion checkCurrentVersion, ILog log) : base(log)
        {
            this.checkCurrentVersion = checkCurrentVersion;
        }

        public override PrerequisiteResult CheckPrerequisiteFails()
        {
            if (checkCurrentVersion.GetCurrentVersion() == null)
            {
                return new PrerequisiteResult { Message = I18N.PrerequisiteCurrentVersionDeterminedFail, Result = CheckResult.Error };
            }

            return new PrerequisiteResult();
        }
    }
}
