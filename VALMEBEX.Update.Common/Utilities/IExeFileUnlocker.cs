/*
 * Declares a single operation that takes one path.
 */
namespace VALMEBEX.Update.Common.Utilities
{
    public interface IExeFileUnlocker
    {
        void UnlockPath(string pathToUnlock);
    }
}
