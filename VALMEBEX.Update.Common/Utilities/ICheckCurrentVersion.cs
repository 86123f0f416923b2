using System;

namespace VALMEBEX.Update.Common.Utilities
{
    public interface ICheckCurrentVersion
    {
        /// <summary>
        /// The installed version in four parts, or null when it cannot be determined.
        /// </summary>
        Version GetCurrentVersion();
    }
}
