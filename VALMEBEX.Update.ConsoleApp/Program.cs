/*
 * Console entry point that turns command-line switches into an optional update mode and a list of
 * run flags, then passes both to the updater obtained from the service locator. Long and short
 * switch forms map to the same short flag. Any exception, whether caught in Main or raised
 * unhandled elsewhere in the domain, is appended to a crash log in the temp folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using VALMEBEX.Update.Bootstrapper;
using VALMEBEX.Update.Common.Framework;

namespace VALMEBEX.Update.ConsoleApp
{
    internal class Program
    {
        private const string FirstRun = "/FIRSTRUN";
        private const string FirstRunShort = "/F";
        private const string LastRun = "/LASTRUN";
        private const string LastRunShort = "/L";
        private const string Download = "/DOWNLOAD";
        private const string DownloadShort = "/D";
        private const string DownloadAndInstall = "/INSTALL";
        private const string DownloadAndInstallShort = "/I";

        private static void Main(string[] args)
        {
            try
            {
                // Registered first so exceptions that escape Main's try block, such as those on
                // other threads, still reach the crash log.
                AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;

                IServiceLocator serviceLocator = Initializer.Initialize();
                List<string> options = new List<string>();
                UpdateMode? updateMode = null;
                // Invariant upper-casing lets "/install" or "/i" match the constants whatever the
                // user's locale.
                List<string> upperArgs = args.Select(x => x.ToUpperInvariant()).ToList(); 
                if (upperArgs.Contains(FirstRun) || upperArgs.Contains(FirstRunShort))
                {
                    options.Add(FirstRunShort);
                }

                if (upperArgs.Contains(LastRun) || upperArgs.Contains(LastRunShort))
                {
                    options.Add(LastRunShort);
                }

                // Install wins: if both /I and /D are given, the mode is DownloadAndInstall; with
                // neither, it stays null.
                if ((upperArgs.Contains(DownloadAndInstall) || upperArgs.Contains(DownloadAndInstallShort)))
                {
                    updateMode = UpdateMode.DownloadAndInstall;
                }
                else if ((upperArgs.Contains(Download) || upperArgs.Contains(DownloadShort)))
                {
                    updateMode = UpdateMode.DownloadOnly;
                }

                // An empty flag list is passed as null rather than an empty array.
                serviceLocator.Get<IRunUpdaters>().Run(updateMode, options.Any() ? options.ToArray() : null);
            }
            catch (Exception ex)
            {
                WriteCrashLog(ex);
            }
        }

        private static void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            WriteCrashLog(e.ExceptionObject);
        }

        private static void WriteCrashLog(object exception)
        {
            // The true argument appends, so successive crashes accumulate in one file.
            using (StreamWriter w = new StreamWriter(Path.Combine(Path.GetTempPath(), "VALMEBEX Updater Crash.log"), true))
            {
                w.WriteLine("---------- ERROR ----------");
                w.WriteLine();
                w.WriteLine("{0} {1} Unhandled exception in application domain:", DateTime.Now.ToShortDateString(), DateTime.Now.ToShortTimeString());
                w.WriteLine(exception.ToString());
                w.WriteLine();

                w.Flush();
            }
        }
    }
}
