namespace VALMEBEX.Update.Common.Framework.I18N
{
    public interface IClientRegistryProvider
    {
        /// <summary>
        /// In translate mode every text shows its key instead of its translation.
        /// </summary>
        bool IsInTranslateMode { get; }
    }
}
