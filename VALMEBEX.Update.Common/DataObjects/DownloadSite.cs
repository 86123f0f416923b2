namespace VALMEBEX.Update.Common.DataObjects
{
    /// <summary>
    /// One site to download from: its method, its URI (the folder that holds the index file and
    /// the update files) and the credentials, which may be null.
    /// </summary>
    public class DownloadSite
    {
        public DownloadSite(DownloadMethod downloadMethod, string uri, string username, string password)
        {
            DownloadMethod = downloadMethod;
            Uri = uri;
            Username = username;
            Password = password;
        }

        public DownloadMethod DownloadMethod { get; private set; }
        public string Uri { get; set; }
        public string Username { get; set; }
        public string Password { get; set; }
    }
}
