/*
 * Appends timestamped lines to a debug log file in the user's temp folder. A static lock
 * serializes writers within the process, and every exception, such as the file being locked by
 * another process, is swallowed, so logging never throws to callers.
 */
namespace VALMEBEX.Update.Common.Utilities
{
    using System;
    using System.IO;

    public static class DebugLogger
    {
        private static object padLock = new object();

        public static void Log(string text)
        {
            try
            {
                lock (padLock)
                {
                    WriteLog(text);
                }
            }
            catch (Exception)
            {
            }
        }


        private static void WriteLog(string text)
        {
            using (var outfile = new StreamWriter(Path.Combine(Path.GetTempPath(), "VALMEBEX Updater debug.log"), true))
            {
                // The date uses the current culture's short format, followed by a 24-hour time.
                outfile.WriteLine("{0} {1}: {2}", DateTime.Now.ToShortDateString(), DateTime.Now.ToString("HH:mm:ss"), text);
                outfile.Flush();
            }
        }
    }
}
