namespace VALMEBEX.Update.Common.Utilities
{
    using System.Collections.Generic;

    public interface IDirectoryUtility
    {
        /// <summary>
        /// The update folder with the highest version, or null when there is none. Never the
        /// production folder itself. An update folder sits beside the production folder and is
        /// named baseName, a dot and the version, e.g. VALMEBEX.Update.Meta.1.2.0.5.
        /// </summary>
        DirectoryVersionInfo GetLatestDirectory(string parentDirectory, string directoryBaseName);

        /// <summary>
        /// The production folder (version null) and every update folder of baseName.
        /// </summary>
        IEnumerable<DirectoryVersionInfo> GetAllDirectoryVersions(string parentDirectory, string directoryBaseName);

        void DeleteAllUpdateDirectories(string parentDirectory, string directoryBaseName);

        /// <summary>
        /// Deletes every file and subfolder of the directory, except the top-level files named in
        /// keepFiles.
        /// </summary>
        void TruncateDirectory(string directory, params string[] keepFiles);

        /// <summary>
        /// Deletes every file and every emptied subfolder, keeping the backup folder and its
        /// contents.
        /// </summary>
        void TruncateDirectoryDeleteEmptyDirectories(string directory);

        /// <summary>
        /// Copies every file and subfolder, overwriting files in the destination.
        /// </summary>
        void CopyFiles(string sourceDirectory, string destinationDirectory);

        /// <summary>
        /// Copies the folder tree; a destination inside the source is not copied into itself.
        /// With onlyMissingFiles, files already in the destination are left as they are.
        /// </summary>
        void Copy(string sourceDirectory, string destinationDirectory, bool onlyMissingFiles);

        /// <summary>
        /// Every file in the folder tree except those under skipDirectory (may be null).
        /// </summary>
        IEnumerable<string> GetFiles(string directory, string skipDirectory);

        bool HasLockedFiles(string directory);

        /// <summary>
        /// True when the folder has a subfolder whose name is not among allowedNames.
        /// </summary>
        bool HasSubDirectories(string directory, string[] allowedNames);

        bool HasWriteAccess(string directory);

        void LockDirectoryForExecute(string directory);

        void UnlockDirectoryForExecute(string directory);
    }
}
