/*
 * A plain holder of the IDownloadConfiguration values. It runs no checks, so any of its properties
 * may be null.
 */
namespace VALMEBEX.Update.Common.DataObjects
{
    public class DownloadConfiguration : IDownloadConfiguration
    {
        public DownloadSite DownloadSite1 { get; set; }
        public DownloadSite DownloadSite2 { get; set; }
        public string LastSuccessfulUri { get; set; }
        public string DownloadFolder { get; set; }
    }
}
