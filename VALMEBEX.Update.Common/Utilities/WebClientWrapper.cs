using System.IO;
using System.Net;

namespace VALMEBEX.Update.Common.Utilities
{
    /// <summary>
    /// Each call uses its own WebClient, since one WebClient cannot serve two calls at once.
    /// </summary>
    public class WebClientWrapper : IWebClient
    {
        public string DownloadString(string uri, ICredentials credentials)
        {
            using (var webClient = new WebClient { Credentials = credentials })
            {
                return webClient.DownloadString(uri);
            }
        }

        public Stream OpenRead(string uri, ICredentials credentials, out WebHeaderCollection responseHeaders)
        {
            using (var webClient = new WebClient { Credentials = credentials })
            {
                var stream = webClient.OpenRead(uri);
                responseHeaders = webClient.ResponseHeaders;
                return stream;
            }
        }
    }
}
