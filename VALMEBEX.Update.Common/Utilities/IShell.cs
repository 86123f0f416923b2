/*
 * Abstracts zip extraction into a destination directory behind one method.
 */
namespace VALMEBEX.Update.Common.Utilities
{
    public interface IShell
    {
        void UnzipFile(string zipFilename, string destinationPath);
    }
}
