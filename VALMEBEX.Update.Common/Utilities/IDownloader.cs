namespace VALMEBEX.Update.Common.Utilities
{
    public interface IDownloader
    {
        /// <summary>
        /// Downloads the update file at uri (as IDownloadClient.ListUpdateFiles lists it) into the
        /// download folder of the configured download sites, reporting progress in percent through
        /// IProgressModel. The site the uri is on is tried first, then the other site (same file
        /// name); the site that gave the file is stored with SetLastSuccessfulUri. Returns the
        /// local file, or null when no site gave it.
        /// </summary>
        string Download(string uri);
    }
}
