using System;
using VALMEBEX.Update.Common.DataObjects;
using VALMEBEX.Update.Import;
using VALMEBEX.Update.Utilities;

namespace VALMEBEX.Update.Common.Framework.Models
{
    /// <summary>
    /// What the status screen shows and starts: versions, last check and update, schedule, the
    /// lookup, a manual download and/or install, and the extensions run. Declared beside the FM
    /// updater because its results (DownloadResult, InstallResult) live there.
    /// </summary>
    public interface IStatusModel : ICanCancel
    {
        string GetCurrentFmVersion();

        FmUpdateFileInfo GetDownloadedUpdateVersion();

        DateTime? GetMostRecentCheckForUpdate();

        ILastSuccessfulUpdateInfo GetMostRecentUpdateTime();

        ScheduleInfo GetUpdateCheckSchedule();

        string GetUpdateModeDescription();

        IFmNewVersionLookupResult GetUpdateVersion();

        /// <summary>
        /// Stores now as the last check for updates and returns it.
        /// </summary>
        DateTime SetLastCheckTime();

        /// <summary>
        /// Downloads the update at uri and/or installs the newest downloaded one, as updaterAction
        /// says. The install result is null when no install was tried.
        /// </summary>
        Tuple<DownloadResult, InstallResult?> StartUpdate(string uri, UpdaterAction updaterAction);

        void RunExtensions();
    }
}
