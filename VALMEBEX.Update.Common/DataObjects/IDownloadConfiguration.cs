namespace VALMEBEX.Update.Common.DataObjects
{
    /// <summary>
    /// Two sites to download from. LastSuccessfulUri, while it equals one of the sites' URIs,
    /// names the site that is tried first.
    /// </summary>
    public interface IDownloadConfiguration
    {
        DownloadSite DownloadSite1 { get; set; }
        DownloadSite DownloadSite2 { get; set; }
        string LastSuccessfulUri { get; set; }
        string DownloadFolder { get; set; }
    }
}
