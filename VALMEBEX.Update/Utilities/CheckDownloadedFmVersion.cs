/*
 * GetDownloadedVersion reduces GetDownloadedVersionInfo to its version. The info comes from
 * listing the configured download folder through IDirectory, parsing each file name into an
 * FmUpdateFileInfo, and keeping the highest version.
 */
using System;
using System.IO;
using System.Linq;
using VALMEBEX.Update.Common.DataObjects;
using VALMEBEX.Update.Common.Utilities;
using VALMEBEX.Update.Repositories;

namespace VALMEBEX.Update.Utilities
{
    /// <summary>
    /// The newest update file in the download folder, among the files whose names match the update
    /// file pattern (see UpdateFileInfo).
    /// </summary>
    public class CheckDownloadedFmVersion : ICheckDownloadedVersion
    {
        private readonly IUpdaterSystemConfigurationRepository systemConfigurationRepository;
        private readonly IDirectory directory;

        public CheckDownloadedFmVersion(IUpdaterSystemConfigurationRepository systemConfigurationRepository, IDirectory directory)
        {
            this.systemConfigurationRepository = systemConfigurationRepository;
            this.directory = directory;
        }

        public Version GetDownloadedVersion()
        {
            var info = GetDownloadedVersionInfo();
            return info != null ? info.VersionWithRevision : null;
        }

        public FmUpdateFileInfo GetDownloadedVersionInfo()
        {
            var folder = systemConfigurationRepository.GetDownloadConfiguration().DownloadFolder;
            // A blank download folder setting or a folder that does not exist gives null rather
            // than an exception.
            if (string.IsNullOrEmpty(folder) || !directory.Exists(folder))
            {
                return null;
            }

            return directory.GetFiles(folder)
                .Select(x => new FmUpdateFileInfo(new UpdateFileInfo(Path.GetFileName(x), x)))
                .Where(x => x.VersionWithRevision != null)
                .OrderByDescending(x => x.VersionWithRevision)
                .FirstOrDefault();
        }
    }
}
