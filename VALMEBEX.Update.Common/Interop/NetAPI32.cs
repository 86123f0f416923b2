/*
 * Declares netapi32 calls for finding and closing files that are held open over the network.
 * NetFileEnum fills a buffer that the API allocates, and that buffer must be released with
 * NetApiBufferFree.
 */
namespace Interop.NetAPI32
{
    using System;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Declarations of netapi32.dll (Windows' network file management) that ExeFileUnlocker
    /// calls.
    /// </summary>
    public static class NetAPI
    {
        /// <summary>
        /// The sequential layout lets a level 2 entry in the returned buffer be read into this
        /// struct.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct FILE_INFO_2
        {
            /// <summary>
            /// The id that NetFileClose takes to close that open file.
            /// </summary>
            public int fi2_id;
        }

        /// <summary>
        /// The result comes back as a status code, where 0 means success; entriesread gives how
        /// many entries are in bufptr.
        /// </summary>
        [DllImport("netapi32.dll", SetLastError = true, CharSet = CharSet.Unicode)]
        public static extern int NetFileEnum(string servername, string basepath, string username, int level, ref IntPtr bufptr, int prefmaxlen, out int entriesread, out int totalentries, IntPtr resume_handle);

        [DllImport("netapi32.dll", SetLastError = true, CharSet = CharSet.Unicode)]
        public static extern int NetFileClose(string servername, int id);

        /// <summary>
        /// Frees the buffer that NetFileEnum filled, even when no entries were read.
        /// </summary>
        [DllImport("netapi32.dll", SetLastError = true)]
        public static extern int NetApiBufferFree(IntPtr buffer);
    }
}
