/*
 * Installs from an update path and reports the outcome as one of the four InstallResult values.
 */
namespace VALMEBEX.Update.Utilities
{
    public enum InstallResult
    {
        Installed,
        RolledBack,
        DownloadFailed,
        Failed
    }

    public interface IInstallUpdate
    {
        InstallResult Install(string updatePath);
    }
}
