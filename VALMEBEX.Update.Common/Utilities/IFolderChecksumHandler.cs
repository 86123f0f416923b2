namespace VALMEBEX.Update.Common.Utilities
{
    public interface IFolderChecksumHandler
    {
        /// <summary>
        /// Writes the checksum of the folder into its checksum file. With debug, the file also
        /// lists each file with its own checksum.
        /// </summary>
        void CreateChecksumFile(string folder, bool debug);

        /// <summary>
        /// The checksum of every file under the folder by its relative path, leaving out
        /// skipFolder (may be null) and, with excludeChecksumFile, the folder's checksum file.
        /// With debug the per-file listing is returned, ending with the checksum.
        /// </summary>
        string CalculateFolderChecksum(string folder, string skipFolder, bool excludeChecksumFile, bool debug);

        /// <summary>
        /// False when the checksum file is missing or does not match the folder.
        /// </summary>
        bool VerifyChecksum(string folder);
    }
}
