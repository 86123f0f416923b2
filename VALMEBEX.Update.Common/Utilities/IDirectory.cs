/*
 * Declares folder queries and changes as an interface, so that code using it can be given another
 * implementation. The queries are listing, existence, free space, size and parent path; the
 * changes are moving, deleting and creating.
 */
namespace VALMEBEX.Update.Common.Utilities
{
    public interface IDirectory
    {
        string[] GetDirectories(string path, string searchPattern, bool allDirectories);

        string[] GetDirectories(string path);

        void Delete(string path, bool recursive);

        string[] GetFiles(string path);

        string[] GetFiles(string path, string searchPattern, bool allDirectories);

        void Move(string sourceDirName, string destDirName);

        bool Exists(string path);

        void CreateDirectory(string path);

        long GetFreeSpace(string path);

        long GetSize(string path);

        string GetParentPath(string path);
    }
}
