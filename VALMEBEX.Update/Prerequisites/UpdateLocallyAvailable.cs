/*
 * Fails with an error when GetDownloadedVersionInfo returns null, meaning no downloaded update
 * information is found. Its Tag is ExcludeFromUi instead of the default Other. ExcludeFromUi is
 * the tag that SettingsModel.CheckPrerequisites passes to the checker.
 */
using VALMEBEX.Update.Common.Framework.Logging;
using VALMEBEX.Update.Common.Utilities;
using VALMEBEX.Update.Common.Framework.I18N;

namespace VALMEBEX.Update.Prerequisites
{
    public class UpdateLocallyAvailable : Prerequisite
    {
        private readonly ICheckDownloadedVersion checkDownloadedVersion;

        public override FilterTag Tag { get { return FilterTag.ExcludeFromUi; } }

        public UpdateLocallyAvailable(ICheckDownloadedVersion checkDownloadedVersion, ILog log) : base(log)
        {
            this.checkDownloadedVersion = checkDownloadedVersion;
        }

        public override PrerequisiteResult CheckPrerequisiteFails()
        {
            if (checkDownloadedVersion.GetDownloadedVersionInfo() == null)
            {
                return new PrerequisiteResult { Message = I18N.PrerequisiteUpdateLocallyAvailableFail, Result = CheckResult.Error };
            }

            return new PrerequisiteResult();
        }
    }
}
