namespace VALMEBEX.Update.Common.Utilities
{
    using System;

    /// <summary>
    /// A folder of one updater version: the production folder has no Version.
    /// </summary>
    public class DirectoryVersionInfo
    {
        public string Directory { get; set; }

        public Version Version { get; set; }
    }
}
