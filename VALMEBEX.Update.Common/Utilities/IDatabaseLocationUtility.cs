/*
 * Declares one operation that takes a parent directory and a directory base name.
 */
namespace VALMEBEX.Update.Common.Utilities
{
    public interface IDatabaseLocationUtility
    {
        void CopyDatabaseToAllVersions(string parentDirectory, string directoryBaseName);
    }
}
