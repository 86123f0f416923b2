namespace VALMEBEX.Update.Common.DataObjects
{
    /// <summary>
    /// Stored as its int value. Third is what a stored method that is no number reads as.
    /// </summary>
    public enum DownloadMethod
    {
        Unknown,
        Http,
        Ftp,
        Third
    }
}
