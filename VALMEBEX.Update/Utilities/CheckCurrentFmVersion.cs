using System;
using VALMEBEX.Update.Common.Utilities;

namespace VALMEBEX.Update.Utilities
{
    /// <summary>
    /// The installed FM version, as the application server gives it.
    /// </summary>
    public class CheckCurrentFmVersion : ICheckCurrentVersion
    {
        private readonly IApplicationServer applicationServer;

        public CheckCurrentFmVersion(IApplicationServer applicationServer)
        {
            this.applicationServer = applicationServer;
        }

        /// <summary>
        /// Always four parts (missing parts are 0), as update file names give them, so that an
        /// installed 2.5.1 is not older than the update 2.5.1.0.
        /// </summary>
        public Version GetCurrentVersion()
        {
            var version = applicationServer.GetInstalledVersion();
            if (version == null)
            {
                return null;
            }
            return new Version(version.Major, version.Minor, Math.Max(version.Build, 0), Math.Max(version.Revision, 0));
        }
    }
}
