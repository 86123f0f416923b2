/*
 * Fails when a downloaded update is not newer than the installed version, or when the installed
 * version is unknown. The failure message shows both versions. It is tagged ExcludeFromUi.
 */
using System;
using VALMEBEX.Update.Common.Framework.Logging;
using VALMEBEX.Update.Common.Utilities;
using VALMEBEX.Update.Common.Framework.I18N;

namespace VALMEBEX.Update.Prerequisites
{
    public class UpdateVersionMoreRecentThanCurrent : Prerequisite
    {
        private readonly ICheckDownloadedVersion checkDownloadedVersion;
        private readonly ICheckCurrentVersion checkCurrentVersion;

        public override FilterTag Tag { get { return FilterTag.ExcludeFromUi; } }

        public UpdateVersionMoreRecentThanCurrent(ICheckDownloadedVersion checkDownloadedVersion,
                                                  ICheckCurrentVersion checkCurrentVersion, ILog log) : base(log)
        {
            this.checkDownloadedVersion = checkDownloadedVersion;
            this.checkCurrentVersion = checkCurrentVersion;
        }

        public override PrerequisiteResult CheckPrerequisiteFails()
        {
            var downloadedVersion = checkDownloadedVersion.GetDownloadedVersion();
            var currentVersion = checkCurrentVersion.GetCurrentVersion();
            // Passes when nothing was downloaded, or when both versions exist and the downloaded
            // one is greater. For example, downloaded 3.2 over current 3.1 passes, 3.1 over 3.1
            // fails, and 3.2 with no current version fails. Reaching the failure branch means
            // downloadedVersion is not null, so calling ToString on it below cannot hit null.
            if (downloadedVersion == null || !(currentVersion == null || downloadedVersion.CompareTo(currentVersion) <= 0))
            {
                return new PrerequisiteResult();
            }
            var fmMessage = currentVersion == null ? I18N.PrerequisiteNoVersionFoundSubMessage : currentVersion.ToString();
            
            return new PrerequisiteResult
                       {
                           Message =
                               I18N.PrerequisiteUpdateVersionMoreRecentThanCurrentFail(fmMessage,
                                                                                       downloadedVersion.ToString()),
                           Result = CheckResult.Error
                       };
        }
    }
}
