/*
 * Tests the FM updater's extension runs and its active-notification prerequisite against the local
 * FTP server. Each instance has an id that names its FTP folders and a temporary work folder. The
 * constructor keeps the download configuration as it finds it, and Dispose saves it back before
 * deleting the folders. The extension test compiles one small program, packs four checksummed
 * copies of it on an FTP site, and runs extensions twice. It then checks run counts, progress logs
 * and the notification files the updater uploads.
 */
using System;
using System.CodeDom.Compiler;
using System.IO;
using System.Linq;
using ICSharpCode.SharpZipLib.Zip;
using Microsoft.CSharp;
using VALMEBEX.Update.Common.DataObjects;
using VALMEBEX.Update.Common.Framework;
using VALMEBEX.Update.Common.Framework.I18N;
using VALMEBEX.Update.Common.Framework.Models;
using VALMEBEX.Update.Common.Utilities;
using VALMEBEX.Update.Extensions;
using VALMEBEX.Update.Prerequisites;
using VALMEBEX.Update.Repositories;
using VALMEBEX.Update.Repositories.Impl;
using Xunit;
using static VALMEBEX.Update.Tests.TestEnvironment;

namespace VALMEBEX.Update.Tests
{
    /// <summary>
    /// Extensions and active notifications over the local FTP server of .ci/servers, through the FM
    /// updater's container and its Database.sdf.
    /// </summary>
    public class ExtensionTests : IDisposable
    {
        private static readonly string FtpRoot = Path.Combine(ServersDir, "ftp");
        private static I18NProperties I18N { get { return I18NProperties.Instance; } }

        /// <summary>
        /// Eight hex characters of a new GUID make the folder names unique per instance.
        /// </summary>
        private readonly string id = Guid.NewGuid().ToString("N").Substring(0, 8);
        private readonly string work;
        private readonly IServiceLocator locator;
        private readonly IDownloadConfiguration downloadConfiguration;

        public ExtensionTests()
        {
            UseEventLog();
            work = Path.Combine(Path.GetTempPath(), "ext-tests-" + id);
            Directory.CreateDirectory(work);
            StartServers();
            locator = Initializer.Initialize();
            // Read before any test changes it, so Dispose can write it back.
            downloadConfiguration = locator.Get<IUpdaterSystemConfigurationRepository>().GetDownloadConfiguration();
        }

        public void Dispose()
        {
            locator.Get<IUpdaterSystemConfigurationRepository>().Save(downloadConfiguration);
            Directory.Delete(work, true);
            // Every FTP folder a test makes ends in "-" plus the id, so this pattern removes only
            // this instance's folders.
            foreach (var folder in Directory.GetDirectories(FtpRoot, "*-" + id))
            {
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void RunsNewExtensionsOnceEachAndReportsInvalidAndFailedOnes()
        {
            var site = FtpFolder("ext-" + id);
            var notifications = FtpFolder("notify-" + id);
            var exe = CompileExtension();
            // Four extensions share one program. A and B succeed, Fail exits with 1 because of its
            // name, and Bad's checksum will not match.
            var names = new[] { "A" + id, "B" + id, "Bad" + id, "Fail" + id };
            foreach (var name in names)
            {
                var folder = Directory.CreateDirectory(Path.Combine(work, name + "_1.0")).FullName;
                File.Copy(exe, Path.Combine(folder, name + ".exe"));
                File.WriteAllText(Path.Combine(folder, "readme.txt"), "one");
                // The checksum is taken while readme.txt holds "one". Rewriting the file for Bad
                // afterwards makes that zip fail validation.
                locator.Get<IFolderChecksumHandler>().CreateChecksumFile(folder, false);
                if (name == "Bad" + id)
                {
                    File.WriteAllText(Path.Combine(folder, "readme.txt"), "two");
                }

                // The zip is built recursively from the folder, with no file filter.
                new FastZip().CreateZip(Path.Combine(site, name + "_1.0.zip"), folder, true, null);
            }

            File.WriteAllLines(Path.Combine(site, "index.txt"), names.Select(x => x + "_1.0.zip"));
            Configure(FtpUri + "ext-" + id + "/", FtpUri + "notify-" + id + "/");

            // From the status screen (manual), then unattended as after an install.
            locator.Get<IStatusModel>().RunExtensions();
            locator.Get<IRunFmExtensions>().Run();

            // A and B ran once, Fail (exit code 1) is not registered and so runs again, Bad never runs.
            Assert.Equal(new[] { 1, 1, 0, 2 }, names.Select(x => Runs(x)).ToArray());
            // This keeps the extension runs, logged under UninstallExtensions, whose items mention
            // this id. The log lists newer runs first, so runs[1] is the earlier manual run and
            // runs[0] the unattended one.
            var history = locator.Get<IProgressLogRepository>();
            var runs = history.GetAllProgressLogs().Where(x => x.Action == UpdaterAction.UninstallExtensions)
                .Select(x => new { Log = x, Items = history.GetProgressLogItems(x.Id).Select(i => i.Text).ToList() })
                .Where(x => x.Items.Any(t => t.Contains(id))).ToList();
            Assert.Equal(2, runs.Count);
            Assert.True(runs[1].Log.IsManualUpdate);
            Assert.False(runs[1].Log.Success);
            // In the manual pass A and B succeeded and Fail failed, giving 2 and 1. In the
            // unattended pass only Fail was left to run, giving 0 and 1. Bad is reported as
            // invalid in both passes.
            Assert.Contains(I18N.ProgressLogInstallExtensionsResult(2, 1), runs[1].Items);
            Assert.Contains(I18N.LogDownloadedExtensionIsNotValid("Bad" + id), runs[1].Items);
            Assert.Contains(I18N.ProgressLogExtensionInstallFailed("Fail" + id, "1.0"), runs[1].Items);
            Assert.Contains(I18N.ProgressLogInstallExtensionsResult(0, 1), runs[0].Items);
            Assert.Contains(I18N.LogDownloadedExtensionIsNotValid("Bad" + id), runs[0].Items);
            // The downloaded extension zips are gone from download/Extensions after both passes.
            Assert.Empty(Directory.GetFileSystemEntries(Path.Combine(work, "download", "Extensions")));

            // Four notification files were uploaded across both passes: A's success once, and
            // Fail's failure once in each pass.
            var sent = Directory.GetFiles(notifications).Select(File.ReadAllText).ToList();
            Assert.Equal(4, sent.Count);
            Assert.Single(sent, x => x.Contains("A" + id + ": " + I18N.HistoryStatusSuccess));
            Assert.Equal(2, sent.Count(x => x.Contains("Fail" + id + ": " + I18N.HistoryStatusFailed)));
        }

        [Fact]
        public void ActiveNotificationsConfiguredWarnsWhenTheFtpServerDoesNotAnswer()
        {
            FtpFolder("notify-" + id);
            // The one ActiveNotificationsConfigured among all registered prerequisites.
            var prerequisite = locator.GetAll<IPrerequisite>().OfType<ActiveNotificationsConfigured>().Single();

            Configure(FtpUri + "ext-" + id + "/", FtpUri + "notify-" + id + "/");
            // Against a reachable site the check passes and uploads ActiveNotificationsTest.txt to
            // it.
            Assert.Equal(CheckResult.Ok, prerequisite.CheckIfFailsWithMessage().Result);
            Assert.True(File.Exists(Path.Combine(FtpRoot, "notify-" + id, "ActiveNotificationsTest.txt")));

            // Nothing listens on port 9 of 127.0.0.1, as when the FTP server is stopped.
            Configure(FtpUri + "ext-" + id + "/", "ftp://127.0.0.1:9/");
            var result = prerequisite.CheckIfFailsWithMessage();
            // An unreachable notification site gives a warning, not an error.
            Assert.Equal(CheckResult.Warning, result.Result);
            Assert.Equal(I18N.PrerequisiteActiveNotificationsConfiguredFail, result.Message);
        }

        /// <summary>
        /// Each run appends one line to the program's marker file, so the line count is the number
        /// of runs. No file means it never ran.
        /// </summary>
        private int Runs(string name)
        {
            var marker = Path.Combine(work, name + ".exe.ran");
            return File.Exists(marker) ? File.ReadAllLines(marker).Length : 0;
        }

        /// <summary>
        /// One small program for every extension: it notes each run in the work folder and fails when
        /// its name starts with "Fail".
        /// </summary>
        private string CompileExtension()
        {
            var exe = Path.Combine(work, "extension.exe");
            // The program reads its own file name from the app domain, so one build works for
            // every renamed copy. It writes its marker as name.exe.ran in the work folder.
            var source = "class E { static int Main() { var name = System.AppDomain.CurrentDomain.FriendlyName;" +
                " System.IO.File.AppendAllText(System.IO.Path.Combine(@\"" + work + "\", name + \".ran\"), \"ran\\n\");" +
                " System.Console.WriteLine(\"extension \" + name); return name.StartsWith(\"Fail\") ? 1 : 0; } }";
            // The program is compiled as an executable with CodeDom, and the test fails on any
            // compiler error.
            var result = new CSharpCodeProvider().CompileAssemblyFromSource(new CompilerParameters { GenerateExecutable = true, OutputAssembly = exe }, source);
            Assert.False(result.Errors.HasErrors);
            return exe;
        }

        /// <summary>
        /// The download folder, one FTP extension site, and the active notifications site (whose rows
        /// the updater only reads, so they are written here; the repository's save clears its cache).
        /// </summary>
        private void Configure(string extensionSite, string notificationSite)
        {
            // For each ActiveNotifications key, the row is updated if it exists and added if not,
            // and all three are saved in one SaveChanges.
            using (var db = locator.Get<IDataContextProvider>().GetNewDataContext())
            {
                foreach (var row in new[] { Tuple.Create("Uri", notificationSite), Tuple.Create("Username", User), Tuple.Create("Password", Password) })
                {
                    var key = "ActiveNotifications." + row.Item1;
                    var entity = db.SystemConfiguration.FirstOrDefault(x => x.Id == key);
                    if (entity == null)
                    {
                        db.SystemConfiguration.AddObject(entity = new SystemConfigurationEntity { Id = key });
                    }

                    entity.Value = row.Item2;
                }

                db.SaveChanges();
            }

            var repository = locator.Get<IUpdaterSystemConfigurationRepository>();
            var download = repository.GetDownloadConfiguration();
            // Only the download folder changes; the rest of the FM download configuration is
            // written back as it was read.
            download.DownloadFolder = Path.Combine(work, "download");
            repository.Save(download);
            // Extension site 1 is FTP with the test server's credentials; no site 2 is set.
            repository.SaveExtensionConfig(new DownloadConfiguration { DownloadSite1 = new DownloadSite(DownloadMethod.Ftp, extensionSite, User, Password) });
        }

        private static string FtpFolder(string name)
        {
            var folder = Directory.CreateDirectory(Path.Combine(FtpRoot, name)).FullName;
            // Mode 777 lets every account read and write the folder, so files sent through the FTP
            // server can be written into it.
            Shell("chmod", "777 " + folder);
            return folder;
        }
    }
}
