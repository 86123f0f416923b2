namespace VALMEBEX.Update.Common.DataObjects
{
    /// <summary>
    /// The result of a lookup on the download sites. Ok (the listing was read and holds a newer
    /// update) and NoNewVersion are the names the lookup uses for NewVersionAvailable and
    /// NoNewVersionAvailable, which the status screen reads: one value under two names.
    /// </summary>
    public enum RemoteFileStatus
    {
        NewVersionAvailable,
        NoNewVersionAvailable,
        ErrorWhileRetrievingVersion,
        Ok = NewVersionAvailable,
        NoNewVersion = NoNewVersionAvailable
    }
}
