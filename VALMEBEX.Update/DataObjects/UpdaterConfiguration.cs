/*
 * Settable form of IUpdaterConfiguration. Its public setters let a builder fill it one property at
 * a time, while code typed as the interface sees it read-only.
 */
using VALMEBEX.Update.Common.DataObjects;
using VALMEBEX.Update.Common.Framework;

namespace VALMEBEX.Update.DataObjects
{
  public class UpdaterConfiguration : IUpdaterConfiguration
  {
    public UpdateMode UpdateMode { get; set; }
    public IDownloadConfiguration UpdateConfiguration { get; set; }
    public IDownloadConfiguration ExtensionConfiguration { get; set; }
    public DownloadSite ActiveNotificationsConfiguration { get; set; }
    public string FmDatabaseBackupDirectory { get; set; }
    public int BackupTimeout { get; set; }
    public bool ShouldDisconnectClients { get; set; }
  }
}
