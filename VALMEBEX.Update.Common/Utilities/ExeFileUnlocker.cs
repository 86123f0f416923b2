/*
 * Frees a folder so its files can be replaced. It first closes files that network clients hold
 * open under the path, using the Windows network file APIs, and then kills local processes whose
 * executable sits directly in that folder, found through a WMI query on Win32_Process. Close and
 * kill failures are written to DebugLogger and do not stop the remaining work, but errors from the
 * WMI query itself propagate to the caller.
 */
namespace VALMEBEX.Update.Common.Utilities
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Linq;
    using System.Management;
    using System.Runtime.InteropServices;
    using Interop.NetAPI32;

    public class ExeFileUnlocker : IExeFileUnlocker
    {
        private readonly IPath path;

        public ExeFileUnlocker(IPath path)
        {
            this.path = path;
        }

        public void UnlockPath(string pathToUnlock)
        {
            CloseNetworkConnectionsToPath(pathToUnlock);
            KillRunningProgramsAtPath(pathToUnlock);
        }

        private static void CloseNetworkConnectionsToPath(string path)
        {
            foreach (var id in BuildConnectionShareList(path))
            {
                // A null server name means the local machine. A nonzero status is a Win32 error
                // code; it is logged, and the loop moves on to the next id.
                var status = NetAPI.NetFileClose(null, id);
                if (status != 0)
                {
                    DebugLogger.Log("Error when closing client connection: " + new Win32Exception(status).Message);
                }
            }
        }

        private void KillRunningProgramsAtPath(string pathToUnlock)
        {
            // Backslashes and quotes are escaped for the WQL string literal, and the trailing %
            // matches anything starting with the path. For example, C:\App becomes "C:\\App%",
            // which also matches C:\App2\x.exe and files in subfolders.
            using (var searcher = new ManagementObjectSearcher("SELECT ProcessId, ExecutablePath FROM Win32_Process WHERE ExecutablePath LIKE \"" + pathToUnlock.Replace("\\", "\\\\").Replace("\"", "\\\"") + "%\""))
            {
                using (var results = searcher.Get())
                {
                    foreach (var mo in results.Cast<ManagementObject>())
                    {
                        var exePath = (string)mo["ExecutablePath"];
                        // Keeps only executables directly in the folder, dropping subfolders and
                        // sibling folders that share the prefix. The comparison is an exact string
                        // match, so case and trailing separators must agree.
                        if (path.GetDirectoryName(exePath) == pathToUnlock)
                        {
                            // WMI returns ProcessId as uint, which is cast to int for Process.
                            var id = (uint)mo["ProcessId"];
                            // A process that has exited or cannot be killed does not stop the others.
                            try
                            {
                                using (var p = Process.GetProcessById((int)id))
                                {
                                    p.Kill();
                                }
                            }
                            catch (Exception e) when (e is ArgumentException || e is InvalidOperationException || e is Win32Exception)
                            {
                                DebugLogger.Log("Error when ending process " + id + ": " + e.Message);
                            }
                        }
                    }
                }

            }
        }

        private static IEnumerable<int> BuildConnectionShareList(string path)
        {
            var idList = new List<int>();
            int dataRead, dataAvailable;
            var pData = IntPtr.Zero;
            var fi = new NetAPI.FILE_INFO_2();

            // Level 2 returns FILE_INFO_2 records holding only file ids. A preferred maximum
            // length of -1 lets the API allocate as much as it needs, and the base path limits
            // results to files opened under that path.
            var ret = NetAPI.NetFileEnum(null, path, null, 2, ref pData, -1, out dataRead, out dataAvailable, IntPtr.Zero);
            if (ret == 0)
            {
                DebugLogger.Log(string.Format("Found {0} open client connections", dataRead));
                for (var i = 0; i < dataRead; i++)
                {
                    // Each record is read at the offset i times the structure size from the start
                    // of the buffer.
                    fi = (NetAPI.FILE_INFO_2)Marshal.PtrToStructure(new IntPtr(pData.ToInt64() + (i * Marshal.SizeOf(fi))), typeof(NetAPI.FILE_INFO_2));
                    idList.Add(fi.fi2_id);
                }
                // The buffer is released only after a successful enumeration, once every id has
                // been copied out.
                NetAPI.NetApiBufferFree(pData);
            }
            else
            {
                DebugLogger.Log("Error when enumerating client connections: " + new Win32Exception(ret).Message);
            }
            // After an enumeration error the list is empty, so nothing is closed.
            return idList;
        }
    }
}
