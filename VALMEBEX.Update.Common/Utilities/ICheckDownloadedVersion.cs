using System;
using VALMEBEX.Update.Common.DataObjects;

namespace VALMEBEX.Update.Common.Utilities
{
    public interface ICheckDownloadedVersion
    {
        /// <summary>
        /// The version (four parts) of the newest update file in the download folder, or null.
        /// </summary>
        Version GetDownloadedVersion();

        /// <summary>
        /// The newest update file in the download folder (RemoteFileInfo.Uri is its local path), or
        /// null when there is none.
        /// </summary>
        FmUpdateFileInfo GetDownloadedVersionInfo();
    }
}
