/*
 * Blocks updates from an installed version older than 2.4.0, and also fails with the "not
 * determined" message when no current version can be read.
 */
using VALMEBEX.Update.Common.Framework.Logging;
using VALMEBEX.Update.Common.Utilities;

namespace VALMEBEX.Update.Prerequisites
{
    public class CurrentVersionAbove24 : Prerequisite
    {
        private readonly ICheckCurrentVersion checkCurrentVersion;

        public CurrentVersionAbove24(ICheckCurrentVersion checkCurrentVersion, ILog log) : base(log)
        {
            this.checkCurrentVersion = checkCurrentVersion;
        }

        public override PrerequisiteResult CheckPrerequisiteFails()
        {
            var currentVersion = checkCurrentVersion.GetCurrentVersion();

            if (currentVersion != null)
            {
                var noVersion = new System.Version(0, 0, 0, 0);
                if (currentVersion.CompareTo(new System.Version(2, 4, 0)) < 0 && currentVersion.CompareTo(noVersion) != 0)
                {
                    return new PrerequisiteResult { Message = I18N.PrerequisiteCurrentVersionAbove24Fail, Result = CheckResult.Error };
                }
                return new PrerequisiteResult();
            }

            return new PrerequisiteResult { Message = I18N.PrerequisiteCurrentVersionDeterminedFail, Result = CheckResult.Error };
        }
    }
}
