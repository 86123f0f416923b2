/*
 * Thin instance wrappers over System.IO directory calls behind IDirectory, so consumers can be
 * given a substitute in place of the real file system, plus size and free-space helpers built on
 * those calls.
 */
namespace VALMEBEX.Update.Common.Utilities
{
    using System.IO;
    using System.Linq;
    

    public class DirectoryWrapper : IDirectory
    {
        public string[] GetDirectories(string path, string searchPattern, bool allDirectories)
        {
            // Without allDirectories the pattern search covers only the top level of the path.
            return allDirectories ? Directory.GetDirectories(path, searchPattern, SearchOption.AllDirectories) : Directory.GetDirectories(path, searchPattern);
        }

        public string[] GetDirectories(string path)
        {
            return Directory.GetDirectories(path);
        }

        public void Delete(string path, bool recursive)
        {
            Directory.Delete(path, recursive);
        }

        public string[] GetFiles(string path)
        {
            return Directory.GetFiles(path);
        }

        public string[] GetFiles(string path, string searchPattern, bool allDirectories)
        {
            return allDirectories ? Directory.GetFiles(path, searchPattern, SearchOption.AllDirectories) : Directory.GetFiles(path, searchPattern);
        }

        public void Move(string sourceDirName, string destDirName)
        {
            Directory.Move(sourceDirName, destDirName);
        }

        public bool Exists(string path)
        {
            return Directory.Exists(path);
        }

        public void CreateDirectory(string path)
        {
            Directory.CreateDirectory(path);
        }

        public long GetFreeSpace(string path)
        {
            // Reports the space available to the current user on the drive that holds the path,
            // not the drive's total free space.
            var drive = new DriveInfo(path);
            return drive.AvailableFreeSpace;
        }

        public long GetSize(string path)
        {
            // Sums the lengths of every file in all subdirectories; an empty tree gives 0.
            return GetFiles(path, "*", true).Select(strFile => new FileInfo(strFile).Length).Sum();
        }

        public string GetParentPath(string path)
        {
            // For a root path GetParent returns null, so ToString throws here.
            return Directory.GetParent(path).ToString();
        }

        private static void CopyFilesRecursively(DirectoryInfo source, DirectoryInfo target)
        {
            // Skips a subdirectory that is the target itself, so copying into a folder nested
            // inside the source does not recurse into its own output. CopyTo does not overwrite,
            // so an existing file throws.
            foreach (var dir in source.GetDirectories().Where(x => x.FullName != target.FullName))
            {
                CopyFilesRecursively(dir, target.CreateSubdirectory(dir.Name));
            }

            foreach (var file in source.GetFiles())
            {
                file.CopyTo(Path.Combine(target.FullName, file.Name));
            }
        }
    }
}
