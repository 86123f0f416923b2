/*
 * Implements IPath with no state of its own, so one instance can serve every caller.
 */
namespace VALMEBEX.Update.Common.Utilities
{
    using System.IO;

    /// <summary>
    /// Each member forwards to System.IO.Path.
    /// </summary>
    public class PathWrapper : IPath
    {
        public string Combine(string path1, string path2)
        {
            // A rooted path2 replaces path1, e.g. Combine(@"C:\a", @"D:\b") gives D:\b.
            return Path.Combine(path1, path2);
        }

        public string Combine(string path1, string path2, string path3)
        {
            return Path.Combine(path1, path2, path3);
        }

        public string GetDirectoryName(string path)
        {
            // Gives null for a root such as C:\ and for null input.
            return Path.GetDirectoryName(path);
        }

        public string GetFileName(string path)
        {
            // Gives an empty string when the path ends with a separator.
            return Path.GetFileName(path);
        }
    }
}
