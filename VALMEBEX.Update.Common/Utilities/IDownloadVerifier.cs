namespace VALMEBEX.Update.Common.Utilities
{
    public interface IDownloadVerifier
    {
        /// <summary>
        /// True when the folder's files match the checksum file that the checksum tool wrote into
        /// it.
        /// </summary>
        bool VerifyDownload(string folder);
    }
}
