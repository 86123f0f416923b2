/*
 * Checks a downloaded folder by handing it to the injected checksum handler and returns that
 * handler's verdict unchanged.
 */
namespace VALMEBEX.Update.Common.Utilities
{
    public class DownloadVerifier : IDownloadVerifier
    {
        private readonly IFolderChecksumHandler folderChecksumHandler;

        public DownloadVerifier(IFolderChecksumHandler folderChecksumHandler)
        {
            this.folderChecksumHandler = folderChecksumHandler;
        }

        public bool VerifyDownload(string folder)
        {
            return folderChecksumHandler.VerifyChecksum(folder);
        }
    }
}
