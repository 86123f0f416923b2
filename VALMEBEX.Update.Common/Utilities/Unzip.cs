using System.IO;
using ICSharpCode.SharpZipLib.Zip;

namespace VALMEBEX.Update.Common.Utilities
{
    public class Unzip : IUnzip
    {
        /// <summary>
        /// A folder left by an earlier unzip of the same file is deleted first, so only the
        /// package's own files are in it.
        /// </summary>
        public string UnzipFileToDefaultDirectory(string zipFile)
        {
            var folder = Path.Combine(Path.GetDirectoryName(Path.GetFullPath(zipFile)), Path.GetFileNameWithoutExtension(zipFile));
            if (Directory.Exists(folder))
            {
                Directory.Delete(folder, true);
            }
            new FastZip().ExtractZip(zipFile, folder, null);
            return folder;
        }
    }
}
