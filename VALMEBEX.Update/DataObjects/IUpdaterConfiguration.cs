using VALMEBEX.Update.Common.DataObjects;
using VALMEBEX.Update.Common.Framework;

namespace VALMEBEX.Update.DataObjects
{
  /// <summary>
  /// The FM updater's stored settings as UpdaterSystemConfigurationRepository.Read builds them.
  /// BackupTimeout is in minutes.
  /// </summary>
  public interface IUpdaterConfiguration
  {
    UpdateMode UpdateMode { get; }
    IDownloadConfiguration UpdateConfiguration { get; }
    IDownloadConfiguration ExtensionConfiguration { get; }
    DownloadSite ActiveNotificationsConfiguration { get; }
    string FmDatabaseBackupDirectory { get; }
    int BackupTimeout { get; }
    bool ShouldDisconnectClients { get; }
  }
}
