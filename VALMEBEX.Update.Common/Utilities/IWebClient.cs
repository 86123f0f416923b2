using System.IO;
using System.Net;

namespace VALMEBEX.Update.Common.Utilities
{
    /// <summary>
    /// System.Net.WebClient, for http:// and ftp:// URIs. Credentials may be null.
    /// </summary>
    public interface IWebClient
    {
        string DownloadString(string uri, ICredentials credentials);

        Stream OpenRead(string uri, ICredentials credentials, out WebHeaderCollection responseHeaders);
    }
}
