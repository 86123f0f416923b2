/*
 * Handles update folders. It finds versioned copies of a folder, named base.version, next to the
 * production folder. It clears or copies folder trees while keeping a backup subfolder out, checks
 * folders for locked files and write access, and adds or removes an execute-deny rule. File access
 * goes through the injected wrappers. Path arithmetic and access control use System.IO directly.
 * The path helpers compare full paths without regard to case and treat trailing separators as
 * absent.
 */
namespace VALMEBEX.Update.Common.Utilities
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Security.AccessControl;
    using System.Security.Principal;

    public class DirectoryUtility : IDirectoryUtility
    {
        /// <summary>
        /// The folder inside a client or server folder that holds its backup.
        /// </summary>
        public const string BackupDirectoryName = "backup";

        private readonly IDirectory directory;

        private readonly IFile file;

        private readonly IPath path;

        /// <summary>
        /// Used only by HasLockedFiles.
        /// </summary>
        private readonly IFileUtility fileUtility;

        public DirectoryUtility(IDirectory directory, IFile file, IPath path, IFileUtility fileUtility)
        {
            this.directory = directory;
            this.file = file;
            this.path = path;
            this.fileUtility = fileUtility;
        }

        /// <summary>
        /// The production entry has no Version, so only versioned folders count. Taking the last
        /// one from the ascending order gives the highest version, and the result is null when
        /// there is none. For example, with app, app.1.2 and app.1.10 present, app.1.10 is
        /// returned, because Version compares 10 above 2 as a number.
        /// </summary>
        public DirectoryVersionInfo GetLatestDirectory(string parentDirectory, string directoryBaseName)
        {
            return GetAllDirectoryVersions(parentDirectory, directoryBaseName).LastOrDefault(x => x.Version != null);
        }

        /// <summary>
        /// Returns the production folder first, when it exists, and then the versioned folders in
        /// ascending version order. Only the direct subfolders of parentDirectory are examined.
        /// </summary>
        public IEnumerable<DirectoryVersionInfo> GetAllDirectoryVersions(string parentDirectory, string directoryBaseName)
        {
            var versions = new List<DirectoryVersionInfo>();
            var production = path.Combine(parentDirectory, directoryBaseName);
            if (directory.Exists(production))
            {
                versions.Add(new DirectoryVersionInfo { Directory = production });
            }

            var updates = new List<DirectoryVersionInfo>();
            foreach (var dir in directory.GetDirectories(parentDirectory))
            {
                var name = path.GetFileName(dir);
                Version version;
                // The prefix match ignores case. Version.TryParse needs at least major.minor, so
                // for base Client: Client.2.0.1 gives 2.0.1, while Client.3 and Client.old are
                // ignored, and ClientX.1.0 fails the prefix.
                if (name.StartsWith(directoryBaseName + ".", StringComparison.OrdinalIgnoreCase)
                    && Version.TryParse(name.Substring(directoryBaseName.Length + 1), out version))
                {
                    updates.Add(new DirectoryVersionInfo { Directory = dir, Version = version });
                }
            }
            versions.AddRange(updates.OrderBy(x => x.Version));
            return versions;
        }

        /// <summary>
        /// Removes every versioned folder recursively and leaves the production folder in place.
        /// </summary>
        public void DeleteAllUpdateDirectories(string parentDirectory, string directoryBaseName)
        {
            foreach (var update in GetAllDirectoryVersions(parentDirectory, directoryBaseName).Where(x => x.Version != null))
            {
                directory.Delete(update.Directory, true);
            }
        }

        /// <summary>
        /// Keeps only the top-level files whose names are in keepFiles, compared without regard to
        /// case. Every subfolder is deleted recursively whatever its content. A folder that does
        /// not exist is left alone, and an empty keepFiles clears everything.
        /// </summary>
        public void TruncateDirectory(string directoryToTruncate, params string[] keepFiles)
        {
            if (!directory.Exists(directoryToTruncate))
            {
                return;
            }
            foreach (var fileName in directory.GetFiles(directoryToTruncate))
            {
                if (!keepFiles.Contains(path.GetFileName(fileName), StringComparer.OrdinalIgnoreCase))
                {
                    file.Delete(fileName);
                }
            }
            foreach (var dir in directory.GetDirectories(directoryToTruncate))
            {
                directory.Delete(dir, true);
            }
        }

        /// <summary>
        /// Deletes every file except those under the backup subfolder, then removes the subfolders
        /// that are left empty. The truncated folder itself and the backup folder always stay.
        /// </summary>
        public void TruncateDirectoryDeleteEmptyDirectories(string directoryToTruncate)
        {
            if (!directory.Exists(directoryToTruncate))
            {
                return;
            }
            var backup = path.Combine(directoryToTruncate, BackupDirectoryName);
            foreach (var fileName in GetFiles(directoryToTruncate, backup))
            {
                file.Delete(fileName);
            }
            // Deepest first, so a folder emptied of its subfolders goes too.
            foreach (var dir in directory.GetDirectories(directoryToTruncate, "*", true).OrderByDescending(x => x.Length))
            {
                // IsUnder needs a separator after the parent, so the backup folder itself is not
                // under itself, which is why IsSame is also checked. The file check is recursive,
                // and the subfolder check only needs direct children, because deeper empty ones
                // were deleted first.
                if (!IsUnder(dir, backup) && !IsSame(dir, backup) && !directory.GetFiles(dir, "*", true).Any() && !directory.GetDirectories(dir).Any())
                {
                    directory.Delete(dir, false);
                }
            }
        }

        /// <summary>
        /// Copies the whole tree and overwrites any files already there.
        /// </summary>
        public void CopyFiles(string sourceDirectory, string destinationDirectory)
        {
            Copy(sourceDirectory, destinationDirectory, false);
        }

        public void Copy(string sourceDirectory, string destinationDirectory, bool onlyMissingFiles)
        {
            // Only a destination inside the source is left out; a source inside the destination
            // (a restore from the backup folder) is copied whole.
            var skip = IsUnder(destinationDirectory, sourceDirectory) ? destinationDirectory : null;
            // The destination is created even when the source holds nothing.
            directory.CreateDirectory(destinationDirectory);
            // Subfolders are recreated before any file is copied, so every copy has a target
            // folder and empty folders survive. For example, source C:\app with destination
            // C:\app\backup skips C:\app\backup and everything below it.
            foreach (var dir in directory.GetDirectories(sourceDirectory, "*", true).Where(x => skip == null || (!IsUnder(x, skip) && !IsSame(x, skip))))
            {
                directory.CreateDirectory(path.Combine(destinationDirectory, RelativePath(sourceDirectory, dir)));
            }
            foreach (var fileName in GetFiles(sourceDirectory, skip))
            {
                var target = path.Combine(destinationDirectory, RelativePath(sourceDirectory, fileName));
                // With onlyMissingFiles set, existing target files keep their content; otherwise
                // they are overwritten.
                if (!onlyMissingFiles || !file.Exists(target))
                {
                    file.Copy(fileName, target, true);
                }
            }
        }

        /// <summary>
        /// Lists files recursively. A null skipDirectory lists everything; otherwise the files at
        /// any depth below it are left out.
        /// </summary>
        public IEnumerable<string> GetFiles(string directoryToList, string skipDirectory)
        {
            return directory.GetFiles(directoryToList, "*", true).Where(x => skipDirectory == null || !IsUnder(x, skipDirectory));
        }

        /// <summary>
        /// A missing folder counts as unlocked. Any stops at the first locked file it finds.
        /// </summary>
        public bool HasLockedFiles(string directoryToCheck)
        {
            return directory.Exists(directoryToCheck) && GetFiles(directoryToCheck, null).Any(x => fileUtility.IsFileLocked(x));
        }

        /// <summary>
        /// Looks at direct subfolders only. With allowedNames containing backup, a folder whose
        /// only subfolder is Backup gives false.
        /// </summary>
        public bool HasSubDirectories(string directoryToCheck, string[] allowedNames)
        {
            return directory.GetDirectories(directoryToCheck).Any(x => !allowedNames.Contains(path.GetFileName(x), StringComparer.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Tries to create and delete a file in the folder.
        /// </summary>
        public bool HasWriteAccess(string directoryToCheck)
        {
            // The random name together with CreateNew means the probe never opens or replaces an
            // existing file.
            var probe = path.Combine(directoryToCheck, Guid.NewGuid().ToString("N") + ".tmp");
            try
            {
                file.Open(probe, FileMode.CreateNew, FileAccess.Write, FileShare.None).Dispose();
                file.Delete(probe);
                return true;
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
            {
                return false;
            }
        }

        /// <summary>
        /// Denies everyone to start programs from the folder while it is updated. Where the file
        /// system has no Windows access rules, the folder stays as it is and the debug log says so.
        /// </summary>
        public void LockDirectoryForExecute(string directoryToLock)
        {
            ChangeExecuteRule(directoryToLock, (security, rule) => security.AddAccessRule(rule));
        }

        /// <summary>
        /// RemoveAccessRuleSpecific removes only a rule that matches exactly, so this undoes just
        /// the rule that LockDirectoryForExecute added.
        /// </summary>
        public void UnlockDirectoryForExecute(string directoryToUnlock)
        {
            ChangeExecuteRule(directoryToUnlock, (security, rule) => security.RemoveAccessRuleSpecific(rule));
        }

        private static void ChangeExecuteRule(string directoryToChange, Action<DirectorySecurity, FileSystemAccessRule> change)
        {
            try
            {
                var info = new DirectoryInfo(directoryToChange);
                var security = info.GetAccessControl();
                // Denies ExecuteFile to the world SID (Everyone), and the rule is inherited by
                // subfolders and files.
                change(security, new FileSystemAccessRule(new SecurityIdentifier(WellKnownSidType.WorldSid, null), FileSystemRights.ExecuteFile,
                    InheritanceFlags.ContainerInherit | InheritanceFlags.ObjectInherit, PropagationFlags.None, AccessControlType.Deny));
                info.SetAccessControl(security);
            }
            catch (Exception e) when (e is PlatformNotSupportedException || e is NotImplementedException || e is NotSupportedException)
            {
                DebugLogger.Log(string.Format("Unable to change execute access of {0}: {1}", directoryToChange, e.Message));
            }
        }

        /// <summary>
        /// Expects child to lie under parent. For example, parent C:\app\ and child
        /// C:\app\bin\x.dll: the trimmed parent C:\app has length 6, and skipping one more
        /// character for the separator leaves bin\x.dll.
        /// </summary>
        internal static string RelativePath(string parent, string child)
        {
            return Path.GetFullPath(child).Substring(Path.GetFullPath(parent).TrimEnd(Path.DirectorySeparatorChar).Length + 1);
        }

        /// <summary>
        /// The appended separator keeps C:\app2 from counting as under C:\app.
        /// </summary>
        private static bool IsUnder(string child, string parent)
        {
            return Path.GetFullPath(child).StartsWith(Path.GetFullPath(parent).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar, StringComparison.OrdinalIgnoreCase);
        }

        private static bool IsSame(string first, string second)
        {
            return string.Equals(Path.GetFullPath(first).TrimEnd(Path.DirectorySeparatorChar), Path.GetFullPath(second).TrimEnd(Path.DirectorySeparatorChar), StringComparison.OrdinalIgnoreCase);
        }
    }
}
