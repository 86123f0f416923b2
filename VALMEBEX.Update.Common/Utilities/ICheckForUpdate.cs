namespace VALMEBEX.Update.Common.Utilities
{
    using DataObjects;

    public interface ICheckForUpdate
    {
        /// <summary>
        /// Null when the download client gave no listing.
        /// </summary>
        IFmNewVersionLookupResult LookupForNewVersion();
    }
}
