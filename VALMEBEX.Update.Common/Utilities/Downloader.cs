/*
 * Downloads the file a URI names into the configured download folder, trying each configured site
 * under the same file name. It returns the local path, or null when no site delivered. A
 * successful site is stored as the last successful one, which DownloadClient.ListUpdateFiles then
 * tries first.
 */
using System;
using System.Linq;
using VALMEBEX.Update.Common.Framework.Logging;
using VALMEBEX.Update.Common.Framework.Models;
using VALMEBEX.Update.Common.Repositories;

namespace VALMEBEX.Update.Common.Utilities
{
    public class Downloader : IDownloader
    {
        private readonly IDownloadClient downloadClient;
        private readonly ISystemConfigurationRepository systemConfigurationRepository;
        private readonly IProgressModel progressModel;
        private readonly IDirectory directory;
        private readonly IPath path;
        private readonly ILog log;

        public Downloader(IDownloadClient downloadClient, ISystemConfigurationRepository systemConfigurationRepository, IProgressModel progressModel,
            IDirectory directory, IPath path, ILog log)
        {
            this.downloadClient = downloadClient;
            this.systemConfigurationRepository = systemConfigurationRepository;
            this.progressModel = progressModel;
            this.directory = directory;
            this.path = path;
            this.log = log;
        }

        public string Download(string uri)
        {
            var configuration = systemConfigurationRepository.GetDownloadConfiguration();
            var fileName = uri.Substring(uri.LastIndexOf('/') + 1);
            // The site the uri is on first, then the other site.
            var sites = new[] { configuration.DownloadSite1, configuration.DownloadSite2 }
                .Where(x => x != null && !string.IsNullOrEmpty(x.Uri))
                .OrderBy(x => uri.StartsWith(x.Uri.TrimEnd('/') + "/", StringComparison.OrdinalIgnoreCase) ? 0 : 1);

            foreach (var site in sites)
            {
                try
                {
                    // Inside the try, so that a download folder that cannot be made fails the download.
                    directory.CreateDirectory(configuration.DownloadFolder);
                    var localFile = path.Combine(configuration.DownloadFolder, fileName);
                    downloadClient.DownloadFile(site, fileName, localFile, progressModel.ReportProgressInPercentage);
                    // Recorded only after the file is complete on disk.
                    systemConfigurationRepository.SetLastSuccessfulUri(site.Uri);
                    return localFile;
                }
                catch (Exception e)
                {
                    // The failure is logged and the next site is tried. Null is returned when all
                    // sites fail or none is configured.
                    log.Verbose(string.Format("Unable to download {0} from {1}: {2}", fileName, site.Uri, e.Message));
                }
            }

            return null;
        }
    }
}
