/*
 * Serves HTTP reads for DownloadClient through the injected web client and takes a stream's length
 * from its response headers.
 */
using System.IO;
using System.Net;

namespace VALMEBEX.Update.Common.Utilities
{
    public class HttpClient : IHttpClient
    {
        private readonly IWebClient webClient;

        public HttpClient(IWebClient webClient)
        {
            this.webClient = webClient;
        }

        public string DownloadString(string uri, ICredentials credentials)
        {
            return webClient.DownloadString(uri, credentials);
        }

        /// <summary>
        /// The length is the response's Content-Length.
        /// </summary>
        public Stream OpenRead(string uri, ICredentials credentials, out long length)
        {
            WebHeaderCollection headers;
            var stream = webClient.OpenRead(uri, credentials, out headers);
            // Missing headers, or an absent or unparsable Content-Length, give -1, which
            // DownloadClient treats as an unknown length and so reports no progress.
            if (headers == null || !long.TryParse(headers[HttpResponseHeader.ContentLength], out length))
            {
                length = -1;
            }
            return stream;
        }
    }
}
