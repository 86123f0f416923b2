using System;
using Microsoft.Win32;

namespace VALMEBEX.Update.Common.Utilities
{
    /// <summary>
    /// Reads the service manager's own record of each service (its key under
    /// HKLM\SYSTEM\CurrentControlSet\Services), so that asking about a service that is not there
    /// answers false instead of throwing.
    /// </summary>
    public class ServiceInformation : IServiceInformation
    {
        private const string ServicesKey = @"SYSTEM\CurrentControlSet\Services\";

        public bool Exists(string serviceName)
        {
            using (var key = Registry.LocalMachine.OpenSubKey(ServicesKey + serviceName))
            {
                return key != null;
            }
        }

        /// <summary>
        /// ImagePath may be quoted and followed by arguments, e.g. "C:\FM Server\fm-app-server.exe" -service.
        /// </summary>
        public string GetExecutablePath(string serviceName)
        {
            using (var key = Registry.LocalMachine.OpenSubKey(ServicesKey + serviceName))
            {
                var imagePath = key == null ? null : key.GetValue("ImagePath") as string;
                if (string.IsNullOrWhiteSpace(imagePath))
                {
                    return null;
                }
                imagePath = Environment.ExpandEnvironmentVariables(imagePath.Trim());
                if (imagePath.StartsWith("\""))
                {
                    return imagePath.Substring(1, imagePath.IndexOf('"', 1) - 1);
                }
                var exeEnd = imagePath.IndexOf(".exe", StringComparison.OrdinalIgnoreCase);
                return exeEnd < 0 ? imagePath : imagePath.Substring(0, exeEnd + 4);
            }
        }
    }
}
