/*
 * Declares file existence checks, copy, delete, open and whole-file line reading and writing, with
 * the same parameters as System.IO.File's members.
 */
namespace VALMEBEX.Update.Common.Utilities
{
    using System.IO;

    public interface IFile
    {
        bool Exists(string path);

        void Copy(string sourceFileName, string destFileName, bool overwrite);

        void Delete(string path);

        Stream Open(string path, FileMode mode, FileAccess access, FileShare share);

        string[] ReadAllLines(string path);

        void WriteAllLines(string path, string[] contents);
    }
}
