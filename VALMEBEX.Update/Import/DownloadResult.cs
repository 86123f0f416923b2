namespace VALMEBEX.Update.Import
{
    /// <summary>
    /// The download part of an update run: NotDownloaded when the run downloads nothing (install
    /// of a file already downloaded).
    /// </summary>
    public enum DownloadResult
    {
        Downloaded,
        NotDownloaded,
        DownloadFailed
    }
}
