/*
 * Adds updater configuration reads to the shared system configuration repository, with separate
 * saves for download and extension settings, update mode, backup folder, backup timeout and client
 * disconnection.
 */
using VALMEBEX.Update.Common.DataObjects;
using VALMEBEX.Update.Common.Framework;
using VALMEBEX.Update.Common.Repositories;
using VALMEBEX.Update.DataObjects;

namespace VALMEBEX.Update.Repositories
{
    public interface IUpdaterSystemConfigurationRepository : ISystemConfigurationRepository
  {
    IUpdaterConfiguration Read();
    void Save(IDownloadConfiguration config);
    void SaveExtensionConfig(IDownloadConfiguration config);
    /// <summary>
    /// This Save overload is picked by argument type, an UpdateMode rather than an
    /// IDownloadConfiguration.
    /// </summary>
    void Save(UpdateMode updateMode);
    void SaveFmDatabaseBackupFolder(string folderPath);
    void SaveDatabaseBackupTimeout(int backupTimeout);
    void SaveShouldDisconnectClients(bool shouldDisconnect);
  }
}
