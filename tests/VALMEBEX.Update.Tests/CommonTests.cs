/*
 * Tests Common's folder checksum tool, DirectoryUtility's handling of versioned update folders,
 * and Log's event log entries. xUnit builds a new instance for each test, so each test gets its
 * own GUID-named temp folder, made in the constructor and deleted with everything in it by
 * Dispose. The checksum tool runs in-process through its assembly's entry point, and its output is
 * checked with the same FolderChecksumHandler the updater uses. The log test reads the real event
 * log back and finds its own entries by a unique tag.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using StructureMap;
using VALMEBEX.Update.Common;
using VALMEBEX.Update.Common.Framework.I18N;
using VALMEBEX.Update.Common.Framework.Logging;
using VALMEBEX.Update.Common.Utilities;
using Xunit;

namespace VALMEBEX.Update.Tests
{
    /// <summary>
    /// Common's checksum tool and folder handling, the event log and the texts.
    /// </summary>
    public class CommonTests : IDisposable
    {
        /// <summary>
        /// The "N" format gives 32 hex digits with no hyphens, so repeated or parallel runs never
        /// share a folder.
        /// </summary>
        private readonly string work = Path.Combine(Path.GetTempPath(), "common-tests-" + Guid.NewGuid().ToString("N"));
        private readonly DirectoryUtility directoryUtility;
        private readonly FolderChecksumHandler checksumHandler;

        public CommonTests()
        {
            TestEnvironment.UseEventLog();
            Directory.CreateDirectory(work);
            var file = new FileWrapper();
            // Real wrappers, so every test works on disk; checksumHandler shares this
            // DirectoryUtility.
            directoryUtility = new DirectoryUtility(new DirectoryWrapper(), file, new PathWrapper(), new FileUtility(file));
            checksumHandler = new FolderChecksumHandler(new DirectoryWrapper(), file, new PathWrapper(), directoryUtility, new Log());
        }

        public void Dispose()
        {
            Directory.Delete(work, true);
        }

        /// <summary>
        /// Three files at three depths (x.txt, a/y.txt, a/b/z.bin), so the checksum and the copy
        /// must reach nested files.
        /// </summary>
        private string MakeFolder(string name)
        {
            var folder = Path.Combine(work, name);
            Directory.CreateDirectory(Path.Combine(folder, "a", "b"));
            File.WriteAllText(Path.Combine(folder, "x.txt"), "one");
            File.WriteAllText(Path.Combine(folder, "a", "y.txt"), "two");
            File.WriteAllText(Path.Combine(folder, "a", "b", "z.bin"), "three");
            return folder;
        }

        private static void RunChecksumTool(params string[] args)
        {
            // The argument array is wrapped in an object[] because Invoke takes the entry point's
            // parameters, and Main takes a single string[].
            Assembly.Load("VALMEBEX.Update.ChecksumGenerator").EntryPoint.Invoke(null, new object[] { args });
        }

        [Fact]
        public void ChecksumToolWritesChecksumThatACopyVerifiesAndAChangeBreaks()
        {
            var folder = MakeFolder("update");
            RunChecksumTool(folder);
            var checksumFile = Path.Combine(folder, FolderChecksumHandler.ChecksumFileName);
            // Without -log, the checksum file holds just one line, the checksum.
            var first = File.ReadAllLines(checksumFile);
            Assert.Single(first);
            Assert.True(checksumHandler.VerifyChecksum(folder));

            // A copy elsewhere verifies as well; -log adds one line per file.
            var copy = Path.Combine(work, "elsewhere", "copy");
            directoryUtility.Copy(folder, copy, false);
            Assert.True(checksumHandler.VerifyChecksum(copy));
            RunChecksumTool(copy, "-log");
            // 4 lines are the checksum line plus x.txt, y.txt and z.bin, so the copied checksum
            // file is not listed as one of the files.
            Assert.Equal(4, File.ReadAllLines(Path.Combine(copy, FolderChecksumHandler.ChecksumFileName)).Length);
            // The checksum line matches the one from the original folder, so it depends neither on
            // where the folder is nor on -log.
            Assert.Equal(first[0], File.ReadAllLines(Path.Combine(copy, FolderChecksumHandler.ChecksumFileName))[0]);

            // A change to a nested file breaks verification, and rerunning the tool gives a new
            // checksum.
            File.AppendAllText(Path.Combine(folder, "a", "y.txt"), "changed");
            Assert.False(checksumHandler.VerifyChecksum(folder));
            RunChecksumTool(folder);
            Assert.NotEqual(first[0], File.ReadAllLines(checksumFile)[0]);

            // With no checksum file, verification gives false rather than throwing.
            File.Delete(checksumFile);
            Assert.False(checksumHandler.VerifyChecksum(folder));
        }

        [Fact]
        public void UpdateDirectoriesAreFoundByVersionAndTruncateKeepsTheDatabase()
        {
            // A folder with no update folders in it gives null, not an exception.
            const string name = FileLocations.FmUpdateMetaFolderName;
            Assert.Null(directoryUtility.GetLatestDirectory(MakeFolder("none"), name));
            foreach (var dir in new[] { name, name + ".1.9", name + ".1.10", name + ".x", name + "Other.2.0" })
            {
                Directory.CreateDirectory(Path.Combine(work, dir, "sub"));
                // Each folder gets a sub folder and a database file holding its own name, so
                // truncating has something to remove.
                File.WriteAllText(Path.Combine(work, dir, FileLocations.DatabaseFileName), dir);
            }
            // 1.10 wins over 1.9, so versions are compared as numbers; compared as text, "1.9"
            // would come after "1.10".
            Assert.Equal(Path.Combine(work, name + ".1.10"), directoryUtility.GetLatestDirectory(work, name).Directory);
            Assert.Equal(3, directoryUtility.GetAllDirectoryVersions(work, name).Count());

            var production = Path.Combine(work, name);
            // Truncating removes the sub folder and keeps only the named database file.
            directoryUtility.TruncateDirectory(production, FileLocations.DatabaseFileName);
            Assert.Equal(new[] { Path.Combine(production, FileLocations.DatabaseFileName) }, Directory.GetFileSystemEntries(production));
            // Deleting the update folders leaves the bare production folder and the ".x" folder in
            // place.
            directoryUtility.DeleteAllUpdateDirectories(work, name);
            Assert.Null(directoryUtility.GetLatestDirectory(work, name));
            Assert.True(Directory.Exists(production) && Directory.Exists(Path.Combine(work, name + ".x")));
        }

        [Fact]
        public void LogWritesEventsToTheEventLogAndDropsDuplicatesWhenAsked()
        {
            // A container of its own built from CommonRegistry, so the process-wide ObjectFactory
            // is not touched.
            var log = new Container(new CommonRegistry()).GetInstance<ILog>();
            // The unique tag picks out this run's entries from a log that other runs also write
            // to.
            var tag = Guid.NewGuid().ToString("N");
            log.Trace(new PrerequisiteNotMetWarning("disk " + tag));
            // This repeats the first warning with true, so it is dropped: six calls, five entries.
            log.Trace(new PrerequisiteNotMetWarning("disk " + tag), true);
            log.Trace(new UnableToDeleteOldVersion(@"C:\old " + tag, new IOException("in use")));
            log.TraceException(new NoNewUpdatesAvailable("1.2.3 " + tag));
            log.TraceException(new FmException("fm " + tag, new InvalidOperationException("boom")));
            log.Verbose("verbose " + tag);

            // The index asserts below depend on the entries coming back in the order they were
            // written.
            var entries = new EventLog(Log.EventLogName).Entries.Cast<EventLogEntry>().Where(x => x.Message.Contains(tag)).ToList();
            Assert.Equal(5, entries.Count);
            Assert.All(entries, x => Assert.Equal(Log.EventSource, x.Source));
            Assert.Equal(EventLogEntryType.Warning, entries[0].EntryType);
            Assert.Equal("Prerequisite warning: disk " + tag, entries[0].Message);
            Assert.Contains(@"C:\old " + tag, entries[1].Message);
            Assert.Contains("System.IO.IOException: in use", entries[1].Message);
            Assert.Equal(EventLogEntryType.Error, entries[2].EntryType);
            Assert.Contains("1.2.3 " + tag, entries[2].Message);
            Assert.Equal(EventLogEntryType.Error, entries[3].EntryType);
            // The message holds the inner exception chain, joined by " ---> " as
            // Exception.ToString does it.
            Assert.Contains("FmException: fm " + tag + " ---> System.InvalidOperationException: boom", entries[3].Message);
            Assert.Equal(EventLogEntryType.Information, entries[4].EntryType);
        }
    }
}
