namespace VALMEBEX.Update.Common.Utilities
{
    public interface IFileUtility
    {
        /// <summary>
        /// True when the file cannot be opened for exclusive read and write access.
        /// </summary>
        bool IsFileLocked(string fileName);
    }
}
