/*
 * Makes every versioned copy of a directory hold the same database file. Through the directory
 * utility it lists the versions and takes, in the order returned, the first one that contains
 * Database.sdf as the source. Every other version's existing database is backed up to a .bak file
 * and deleted, and then it is overwritten with a copy of the source.
 */
namespace VALMEBEX.Update.Common.Utilities
{
    using System;
    using System.IO;
    using System.Linq;
    using VALMEBEX.Update.Common.DataObjects;
    using VALMEBEX.Update.Common.Framework.Logging;

    public class DatabaseLocationUtility : IDatabaseLocationUtility
    {
        private readonly IDirectoryUtility directoryUtility;

        private readonly IFile file;

        private readonly ILog log;

        private readonly IPath path;

        public DatabaseLocationUtility(IDirectoryUtility directoryUtility, IFile file, ILog log, IPath path)
        {
            this.directoryUtility = directoryUtility;
            this.file = file;
            this.log = log;
            this.path = path;
        }

        public void CopyDatabaseToAllVersions(string parentDirectory, string directoryBaseName)
        {
            var allVersions = directoryUtility.GetAllDirectoryVersions(parentDirectory, directoryBaseName).ToList();
            // With fewer than two versions there is nothing to sync.
            if (allVersions.Count < 2)
            {
                return;
            }

            foreach (var version in allVersions)
            {
                var dbFile = path.Combine(version.Directory, FileLocations.DatabaseFileName);

                // There should be one with an up to date database
                if (file.Exists(dbFile))
                {
                    var otherVersions = allVersions.Except(new[] { version });
                    foreach (var otherVersion in otherVersions)
                    {
                        var otherDbFile = path.Combine(otherVersion.Directory, FileLocations.DatabaseFileName);
                        if (file.Exists(otherDbFile))
                        {
                            try
                            {
                                // The backup overwrites any earlier .bak file. An IOException is
                                // only logged, and the overwrite copy below still runs. Other
                                // exception types propagate.
                                file.Copy(otherDbFile, $"{otherDbFile}.bak", true);
                                file.Delete(otherDbFile);
                            }
                            catch (IOException ex)
                            {
                                log.TraceException(new UnableToBackupOldMetaConfigDatabase(otherDbFile, ex));
                            }
                        }

                        // Runs whether or not a database existed there, so versions without one
                        // also receive a copy.
                        file.Copy(dbFile, otherDbFile, true);
                    }

                    // Only the first version found with a database acts as the source; later ones
                    // are never compared.
                    break;
                }
            }
        }
    }
}
