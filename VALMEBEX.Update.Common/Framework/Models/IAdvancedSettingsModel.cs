/*
 * Reads and saves the advanced settings, which are three download configurations and the database
 * backup timeout; all four are written together by one Save call.
 */
using VALMEBEX.Update.Common.DataObjects;

namespace VALMEBEX.Update.Common.Framework.Models
{
    public interface IAdvancedSettingsModel
    {
        IDownloadConfiguration GetFmConfig();

        IDownloadConfiguration GetMetaConfig();

        IDownloadConfiguration GetExtensionsConfig();

        int GetDatabaseBackupTimeout();

        void Save(IDownloadConfiguration configuration, DownloadConfiguration metaConfig, DownloadConfiguration extensionsConfig, int backupTimeout);
    }
}
