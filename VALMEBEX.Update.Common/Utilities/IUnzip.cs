namespace VALMEBEX.Update.Common.Utilities
{
    public interface IUnzip
    {
        /// <summary>
        /// Unzips the file into a folder beside it named as the file without its extension, and
        /// returns that folder.
        /// </summary>
        string UnzipFileToDefaultDirectory(string zipFile);
    }
}
