/*
 * Writes and checks a folder's checksum file. CreateChecksumFile stores the checksum, and
 * VerifyChecksum recomputes it and compares the two. Both build the listing from
 * DirectoryUtility.GetFiles and RelativePath and hash each file, leaving the checksum file itself
 * out, so writing that file does not change the result.
 */
namespace VALMEBEX.Update.Common.Utilities
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Security.Cryptography;
    using System.Text;
    using VALMEBEX.Update.Common.Framework.Logging;

    /// <summary>
    /// A folder's checksum is the SHA-256 of its listing: one line per file, ordered by the
    /// file's path relative to the folder (with '/' between parts), holding the file's own SHA-256
    /// and that path. So a copy of the folder anywhere else gives the same checksum. The checksum
    /// file, in the folder itself, holds the checksum on its first line; the debug listing, when
    /// asked for, follows it.
    /// </summary>
    public class FolderChecksumHandler : IFolderChecksumHandler
    {
        public const string ChecksumFileName = "checksum.txt";

        private readonly IDirectory directory;

        private readonly IFile file;

        private readonly IPath path;

        private readonly IDirectoryUtility directoryUtility;

        private readonly ILog log;

        public FolderChecksumHandler(IDirectory directory, IFile file, IPath path, IDirectoryUtility directoryUtility, ILog log)
        {
            this.directory = directory;
            this.file = file;
            this.path = path;
            this.directoryUtility = directoryUtility;
            this.log = log;
        }

        public void CreateChecksumFile(string folder, bool debug)
        {
            // The checksum file is excluded, so running this again over a folder that already
            // holds one gives the same value.
            var listing = GetListing(folder, null, true);
            var lines = new List<string> { Checksum(listing) };
            if (debug)
            {
                lines.AddRange(listing);
            }
            file.WriteAllLines(path.Combine(folder, ChecksumFileName), lines.ToArray());
        }

        public string CalculateFolderChecksum(string folder, string skipFolder, bool excludeChecksumFile, bool debug)
        {
            var listing = GetListing(folder, skipFolder, excludeChecksumFile);
            var checksum = Checksum(listing);
            // The debug text is the listing followed by a line holding the checksum and the
            // folder, so it cannot be compared with a stored checksum.
            return debug ? string.Join(Environment.NewLine, listing.Concat(new[] { checksum + " " + folder })) : checksum;
        }

        public bool VerifyChecksum(string folder)
        {
            var checksumFile = path.Combine(folder, ChecksumFileName);
            if (!directory.Exists(folder) || !file.Exists(checksumFile))
            {
                log.Verbose(string.Format("The checksum file {0} was not found", checksumFile));
                return false;
            }
            // Only the first line counts, so any debug listing is ignored. Trim and the
            // case-insensitive comparison also accept trailing spaces or uppercase hex.
            var expected = file.ReadAllLines(checksumFile).FirstOrDefault() ?? string.Empty;
            // There is no skip folder, so a backup subfolder, if present, is part of the checksum.
            var actual = CalculateFolderChecksum(folder, null, true, false);
            if (!string.Equals(expected.Trim(), actual, StringComparison.OrdinalIgnoreCase))
            {
                log.Verbose(string.Format("The checksum of {0} does not match its checksum file", folder));
                return false;
            }
            return true;
        }

        private List<string> GetListing(string folder, string skipFolder, bool excludeChecksumFile)
        {
            // Made full so it compares equal to the full paths of the listed files.
            var checksumFile = Path.GetFullPath(path.Combine(folder, ChecksumFileName));
            return directoryUtility.GetFiles(folder, skipFolder)
                .Select(Path.GetFullPath)
                .Where(x => !excludeChecksumFile || !string.Equals(x, checksumFile, StringComparison.OrdinalIgnoreCase))
                .Select(x => new { FullName = x, Relative = DirectoryUtility.RelativePath(folder, x).Replace('\\', '/') })
                .OrderBy(x => x.Relative, StringComparer.Ordinal)
                .Select(x => FileChecksum(x.FullName) + " " + x.Relative)
                .ToList();
        }

        private string FileChecksum(string fileName)
        {
            // FileShare.Read lets others keep reading the file while it is hashed.
            using (var stream = file.Open(fileName, FileMode.Open, FileAccess.Read, FileShare.Read))
            using (var sha = SHA256.Create())
            {
                return ToHex(sha.ComputeHash(stream));
            }
        }

        private static string Checksum(IEnumerable<string> listing)
        {
            using (var sha = SHA256.Create())
            {
                // Lines are joined with \n and no trailing newline, then encoded as UTF-8, so the
                // same files give the same bytes on any machine.
                return ToHex(sha.ComputeHash(Encoding.UTF8.GetBytes(string.Join("\n", listing))));
            }
        }

        private static string ToHex(byte[] hash)
        {
            // Gives 64 lowercase hex characters for a SHA-256 hash, with no separators.
            return BitConverter.ToString(hash).Replace("-", string.Empty).ToLowerInvariant();
        }
    }
}
