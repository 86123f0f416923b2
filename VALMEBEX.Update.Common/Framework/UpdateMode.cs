namespace VALMEBEX.Update.Common.Framework
{
    /// <summary>
    /// Stored as its int value in the system configuration.
    /// </summary>
    public enum UpdateMode
    {
        Disabled = 0,
        DownloadOnly = 1,
        DownloadAndInstall = 2,

        /// <summary>
        /// Every step, the same as DownloadAndInstall.
        /// </summary>
        All = DownloadAndInstall
    }
}
