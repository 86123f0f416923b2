using System;
using System.Text.RegularExpressions;

namespace VALMEBEX.Update.Common.DataObjects
{
    /// <summary>
    /// An update file, on a download site or in the download folder, with the version its name
    /// gives in all four parts, so "FM.Update_2_5_1_7.zip" gives 2.5.1.7 and is newer than
    /// 2.5.1.6.
    /// </summary>
    public class FmUpdateFileInfo
    {
        public FmUpdateFileInfo(UpdateFileInfo remoteFileInfo)
        {
            RemoteFileInfo = remoteFileInfo;
        }

        public UpdateFileInfo RemoteFileInfo { get; private set; }

        /// <summary>
        /// Null when the file name does not match the update file pattern.
        /// </summary>
        public Version VersionWithRevision
        {
            get
            {
                // The same pattern as UpdateFileInfo's, keeping the fourth group.
                var m = Regex.Match(
                    RemoteFileInfo.Filename ?? string.Empty,
                    @"(FM.Update|e-resept_FM)_([0-9]+)_([0-9]+)_([0-9]+)_([0-9]+).zip", RegexOptions.IgnoreCase);
                if (!m.Success)
                    return null;
                return new Version(int.Parse(m.Groups[2].Value), int.Parse(m.Groups[3].Value), int.Parse(m.Groups[4].Value), int.Parse(m.Groups[5].Value));
            }
        }

        public string PrintVersion
        {
            get { return RemoteFileInfo.PrintVersion; }
        }
    }
}
