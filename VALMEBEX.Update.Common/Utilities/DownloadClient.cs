/*
 * Talks to the configured download sites over FTP or HTTP. A site's index file is turned into a
 * list of files with their URIs, and ListUpdateFiles keeps those whose names carry a version.
 * DownloadFile streams one file to disk through a part file and reports progress as it goes. The
 * protocol is chosen per site by its DownloadMethod, and the same credentials and URI rules apply
 * to both the listing and the download.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using VALMEBEX.Update.Common.DataObjects;
using VALMEBEX.Update.Common.Framework.Logging;
using VALMEBEX.Update.Common.Repositories;

namespace VALMEBEX.Update.Common.Utilities
{
    public class DownloadClient : IDownloadClient
    {
        /// <summary>
        /// Lies in the site's folder; each nonblank line names one file in that same folder.
        /// </summary>
        public const string IndexFileName = "index.txt";

        private readonly ISystemConfigurationRepository systemConfigurationRepository;
        private readonly IFtpClient ftpClient;
        private readonly IHttpClient httpClient;
        private readonly ILog log;

        public DownloadClient(ISystemConfigurationRepository systemConfigurationRepository, IFtpClient ftpClient, IHttpClient httpClient, ILog log)
        {
            this.systemConfigurationRepository = systemConfigurationRepository;
            this.ftpClient = ftpClient;
            this.httpClient = httpClient;
            this.log = log;
        }

        /// <summary>
        /// Reads the stored configuration afresh on each call.
        /// </summary>
        public IFmNewVersionLookupResult ListUpdateFiles()
        {
            return ListUpdateFiles(systemConfigurationRepository.GetDownloadConfiguration());
        }

        /// <summary>
        /// Sites that are null or have an empty Uri are dropped.
        /// </summary>
        public IFmNewVersionLookupResult ListUpdateFiles(IDownloadConfiguration configuration)
        {
            // The last successful site first; OrderBy keeps site 1 before site 2 otherwise.
            var sites = new[] { configuration.DownloadSite1, configuration.DownloadSite2 }
                .Where(x => x != null && !string.IsNullOrEmpty(x.Uri))
                .OrderBy(x => x.Uri == configuration.LastSuccessfulUri ? 0 : 1);
            // The first site whose index can be read decides the result. An index with no
            // versioned file still gives Ok with an empty Updates list. Listing never records a
            // site as the last successful one.
            foreach (var site in sites)
            {
                try
                {
                    var result = new FmNewVersionLookupResult(RemoteFileStatus.Ok);
                    // Files whose names give no version are no updates.
                    foreach (var update in ListFiles(site).Select(x => new FmUpdateFileInfo(x)).Where(x => x.VersionWithRevision != null))
                    {
                        result.Updates.Add(update);
                    }
                    return result;
                }
                catch (Exception e)
                {
                    // Any failure, including an unsupported method, moves on to the next site.
                    // When every site fails or none is configured, ErrorWhileRetrievingVersion is
                    // returned.
                    log.Verbose(string.Format("Unable to read the index file of {0}: {1}", site.Uri, e.Message));
                }
            }

            return new FmNewVersionLookupResult(RemoteFileStatus.ErrorWhileRetrievingVersion);
        }

        /// <summary>
        /// Exceptions reach the caller. Splitting on both CR and LF handles either line ending. For
        /// example, "a.zip\r\n\r\n b.zip " gives a.zip and b.zip, each with the URI site + "/" +
        /// name.
        /// </summary>
        public IList<UpdateFileInfo> ListFiles(DownloadSite site)
        {
            var credentials = GetCredentials(site);
            var indexUri = GetFileUri(site, IndexFileName);
            string index;
            switch (site.DownloadMethod)
            {
                case DownloadMethod.Ftp:
                    index = ftpClient.DownloadString(indexUri, credentials);
                    break;
                case DownloadMethod.Http:
                    index = httpClient.DownloadString(indexUri, credentials);
                    break;
                default:
                    throw new NotSupportedException(site.DownloadMethod.ToString());
            }

            return index.Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(x => x.Trim())
                .Where(x => x.Length > 0)
                .Select(x => new UpdateFileInfo(x, GetFileUri(site, x)))
                .ToList();
        }

        /// <summary>
        /// The file is written under another name first (one the update file pattern does not
        /// match) and renamed when complete.
        /// </summary>
        public void DownloadFile(DownloadSite site, string fileName, string localFile, Action<int> progressInPercent)
        {
            // ChangeExtension replaces the extension, so C:\dl\fm.2.1.zip is written as
            // C:\dl\fm.2.1.part until it is complete.
            var partFile = Path.ChangeExtension(localFile, ".part");
            try
            {
                long length;
                var uri = GetFileUri(site, fileName);
                using (var input = OpenRead(site, uri, out length))
                using (var output = File.Create(partFile))
                {
                    var buffer = new byte[65536];
                    long done = 0;
                    int read, lastPercent = -1;
                    while ((read = input.Read(buffer, 0, buffer.Length)) > 0)
                    {
                        output.Write(buffer, 0, read);
                        done += read;
                        // For example, a length of 200000 after 65536 bytes gives 32. An unknown
                        // length (-1 or 0) gives -1 every time, which never exceeds the starting
                        // lastPercent, so no progress is reported.
                        var percent = length > 0 ? (int)(done * 100 / length) : -1;
                        // Reports only when the percentage grows, so there are at most 101 calls
                        // however small the reads are.
                        if (percent > lastPercent && progressInPercent != null)
                        {
                            lastPercent = percent;
                            progressInPercent(percent);
                        }
                    }
                }

                // File.Move fails when the destination exists, so an earlier copy is removed
                // first.
                if (File.Exists(localFile))
                {
                    File.Delete(localFile);
                }
                File.Move(partFile, localFile);
            }
            finally
            {
                // On failure this removes the partial file; after a successful move it no longer
                // exists. The exception still reaches the caller.
                if (File.Exists(partFile))
                {
                    File.Delete(partFile);
                }
            }
        }

        private Stream OpenRead(DownloadSite site, string uri, out long length)
        {
            switch (site.DownloadMethod)
            {
                case DownloadMethod.Ftp:
                    return ftpClient.OpenRead(uri, GetCredentials(site), out length);
                case DownloadMethod.Http:
                    return httpClient.OpenRead(uri, GetCredentials(site), out length);
                default:
                    throw new NotSupportedException(site.DownloadMethod.ToString());
            }
        }

        /// <summary>
        /// An empty username means no credentials are sent. The password is passed as given.
        /// </summary>
        private static ICredentials GetCredentials(DownloadSite site)
        {
            return string.IsNullOrEmpty(site.Username) ? null : new NetworkCredential(site.Username, site.Password);
        }

        private static string GetFileUri(DownloadSite site, string fileName)
        {
            return site.Uri.TrimEnd('/') + "/" + fileName;
        }
    }
}
