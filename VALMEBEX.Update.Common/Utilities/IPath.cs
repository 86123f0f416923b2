/*
 * Declares the System.IO.Path members that callers use; PathWrapper forwards each one to Path.
 */
namespace VALMEBEX.Update.Common.Utilities
{
    public interface IPath
    {
        string Combine(string path1, string path2);

        string Combine(string path1, string path2, string path3);

        string GetDirectoryName(string path);

        string GetFileName(string path);
    }
}
