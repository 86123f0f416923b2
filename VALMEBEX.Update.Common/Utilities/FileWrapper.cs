/*
 * Puts the static File calls behind IFile so the utilities take file access by injection. Results
 * and exceptions are File's own.
 */
namespace VALMEBEX.Update.Common.Utilities
{
    using System.IO;

    /// <summary>
    /// Each member forwards to System.IO.File.
    /// </summary>
    public class FileWrapper : IFile
    {
        public bool Exists(string path)
        {
            return File.Exists(path);
        }

        public void Copy(string sourceFileName, string destFileName, bool overwrite)
        {
            File.Copy(sourceFileName, destFileName, overwrite);
        }

        public void Delete(string path)
        {
            File.Delete(path);
        }

        public Stream Open(string path, FileMode mode, FileAccess access, FileShare share)
        {
            // The caller owns the returned stream and must dispose it.
            return File.Open(path, mode, access, share);
        }

        public string[] ReadAllLines(string path)
        {
            return File.ReadAllLines(path);
        }

        public void WriteAllLines(string path, string[] contents)
        {
            // Replaces any existing file.
            File.WriteAllLines(path, contents);
        }
    }
}
