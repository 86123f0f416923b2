namespace VALMEBEX.Update.Common.Meta
{
    /// <summary>
    /// The meta updater plug-in's entry point, exported through MEF; it updates the updater itself.
    /// </summary>
    public interface IMetaUpdateOrchestrator
    {
        /// <summary>
        /// Looks for, downloads and installs a newer updater; true when that succeeded.
        /// </summary>
        bool Update();

        /// <summary>
        /// True when the updater plug-in is there and can be loaded.
        /// </summary>
        bool IsFmUpdaterValid();
    }
}
