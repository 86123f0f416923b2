namespace VALMEBEX.Update.Common.DataObjects
{
    /// <summary>
    /// What a logged run did; stored as int in the progress log, so the order fixes the values.
    /// </summary>
    public enum UpdaterAction
    {
        DownloadAndInstall,
        DownloadOnly,
        InstallOnly,
        ConfigureFMView,
        UninstallExtensions
    }
}
