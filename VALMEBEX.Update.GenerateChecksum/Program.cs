/*
 * Command-line entry point that writes a checksum file for the folder named by its first argument.
 * It builds the directory, file and path wrappers and the utilities that use them, then hands
 * these and a log that discards everything to a folder checksum handler and asks it to create the
 * file. An optional second argument turns on a debugging flag passed to that call.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using VALMEBEX.Update.Common.Framework.Logging;
using VALMEBEX.Update.Common.Utilities;
using System.Linq;

namespace VALMEBEX.Update.GenerateChecksum
{
    internal class Program
    {
        [SuppressMessage("Microsoft.Performance", "CA1812:AvoidUninstantiatedInternalClasses",
            Justification = "This could get called anywhere, need to create to give to the FolderChecksumHandler.")]
        private class DoNothingLog : ILog
        {
            public void Trace(ITraceEvent traceEvent, bool suppressDuplicates = false) {}

            public void TraceException(ITraceEvent traceEvent) { }

            public void Verbose(string message) { }

            public void TraceException(FmException exception) { }
        }

        static void Main(string[] args)
        {
            // With no arguments, only the usage text is printed and nothing touches the file
            // system.
            if ((args == null) || (!args.Any()))
            {
                Console.WriteLine(@"Usage: VALMEBEX.Update.ChecksumGenerator folder" +
                    "\nwhere 'folder' is the folder containing the files to generate checksum for");
                return;
            }

            string folderToGenerateChecksumsFor = args[0];

            // True only with exactly two arguments whose second matches "-log" in any case: "dir
            // -Log" gives true, "dir -log x" gives false.
            bool useLoggingChecksumDebugging = ((args.Count() == 2) && 
                                                (args[1].ToUpperInvariant() == "-LOG"));
            
            // These single wrapper instances are shared by the utilities and the checksum handler
            // below.
            DirectoryWrapper directory = new DirectoryWrapper();
            FileWrapper file = new FileWrapper();
            PathWrapper path = new PathWrapper();
            FileUtility fileUtility = new FileUtility(file);
            DirectoryUtility directoryUtility =
                new DirectoryUtility(directory,
                                     file,
                                     path,
                                     fileUtility);

            DoNothingLog logger = new DoNothingLog();
            
            FolderChecksumHandler checksumHandler =
                new FolderChecksumHandler(directory,
                                          file,
                                          path,
                                          directoryUtility,
                                          logger);

            checksumHandler.CreateChecksumFile(folderToGenerateChecksumsFor,
                                               useLoggingChecksumDebugging);
        }
    }
}
