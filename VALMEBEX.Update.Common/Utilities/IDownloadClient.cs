using System;
using System.Collections.Generic;
using VALMEBEX.Update.Common.DataObjects;

namespace VALMEBEX.Update.Common.Utilities
{
    /// <summary>
    /// A download site is a folder (its Uri) holding an index file, index.txt, that names the
    /// site's files one a line, beside the files themselves; the same for FTP and HTTP.
    /// </summary>
    public interface IDownloadClient
    {
        /// <summary>
        /// The update files on the configured download sites (ISystemConfigurationRepository's
        /// download configuration): the site of LastSuccessfulUri is asked first, and the other
        /// site when the first cannot be read. Result is ErrorWhileRetrievingVersion when no site
        /// could be read, else Ok.
        /// </summary>
        IFmNewVersionLookupResult ListUpdateFiles();

        /// <summary>
        /// As ListUpdateFiles(), over the sites of the given configuration.
        /// </summary>
        IFmNewVersionLookupResult ListUpdateFiles(IDownloadConfiguration configuration);

        /// <summary>
        /// The files the site's index file names (Uri is the file's full URI). Throws when the
        /// site cannot be read.
        /// </summary>
        IList<UpdateFileInfo> ListFiles(DownloadSite site);

        /// <summary>
        /// Fetches the file named fileName from the site into localFile, reporting whole percents
        /// when its size is known. Throws when it fails; no partial file is left behind.
        /// </summary>
        void DownloadFile(DownloadSite site, string fileName, string localFile, Action<int> progressInPercent);
    }
}
