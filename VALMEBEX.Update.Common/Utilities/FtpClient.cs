/*
 * Serves FTP reads for DownloadClient. Index text and file streams come from the injected web
 * client, while the length used for progress comes from a separate FtpWebRequest made beforehand.
 */
using System.IO;
using System.Net;

namespace VALMEBEX.Update.Common.Utilities
{
    public class FtpClient : IFtpClient
    {
        private readonly IWebClient webClient;

        public FtpClient(IWebClient webClient)
        {
            this.webClient = webClient;
        }

        public string DownloadString(string uri, ICredentials credentials)
        {
            return webClient.DownloadString(uri, credentials);
        }

        /// <summary>
        /// An FTP transfer does not tell its size, so the size is asked for first (SIZE).
        /// </summary>
        public Stream OpenRead(string uri, ICredentials credentials, out long length)
        {
            var request = (FtpWebRequest)WebRequest.Create(uri);
            request.Method = WebRequestMethods.Ftp.GetFileSize;
            request.Credentials = credentials;
            // A server that rejects SIZE makes GetResponse throw, so the download fails before any
            // data is read.
            using (var response = (FtpWebResponse)request.GetResponse())
            {
                length = response.ContentLength;
            }

            WebHeaderCollection headers;
            // The headers are not used for FTP.
            return webClient.OpenRead(uri, credentials, out headers);
        }
    }
}
