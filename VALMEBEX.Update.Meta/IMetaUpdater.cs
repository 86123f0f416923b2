namespace VALMEBEX.Update.Meta
{
    /// <summary>
    /// Entry point that updates the updater itself.
    /// </summary>
    public interface IMetaUpdater
    {
        /// <summary>
        /// Performs the update process.
        /// </summary>
        bool Update();
    }
}
