using VALMEBEX.Update.Common.DataObjects;

namespace VALMEBEX.Update.Common.Repositories
{
    /// <summary>
    /// The download settings both updaters keep in their own database.
    /// </summary>
    public interface ISystemConfigurationRepository
    {
        IDownloadConfiguration GetDownloadConfiguration();
        IDownloadConfiguration GetExtensionConfiguration();
        /// <summary>
        /// Remembers the site of the last successful download, preferred while it is still configured.
        /// </summary>
        void SetLastSuccessfulUri(string value);
        void Save(IDownloadConfiguration config);
    }
}
