/*
 * Contract for installing a new updater; the call returns no result.
 */
namespace VALMEBEX.Update.Meta.Utilities
{
    public interface IInstallNewUpdater
    {
        void Install();
    }
}
