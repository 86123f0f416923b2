using System.IO;
using System.Net;

namespace VALMEBEX.Update.Common.Utilities
{
    /// <summary>
    /// Reads files from an HTTP site. Credentials may be null.
    /// </summary>
    public interface IHttpClient
    {
        string DownloadString(string uri, ICredentials credentials);

        /// <summary>
        /// Opens the file for reading; length is its size in bytes, or -1 when unknown.
        /// </summary>
        Stream OpenRead(string uri, ICredentials credentials, out long length);
    }
}
