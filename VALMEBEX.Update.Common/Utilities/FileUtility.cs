/*
 * Tests whether a file is locked by trying to open it for exclusive read-write access.
 */
namespace VALMEBEX.Update.Common.Utilities
{
    using System.IO;

    public class FileUtility : IFileUtility
    {
        private readonly IFile file;

        public FileUtility(IFile file)
        {
            this.file = file;
        }

        public bool IsFileLocked(string fileName)
        {
            try
            {
                using (file.Open(fileName, FileMode.Open, FileAccess.ReadWrite, FileShare.None))
                {
                    return false;
                }
            }
            catch (IOException)
            {
                return true;
            }
        }
    }
}
