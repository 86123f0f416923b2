using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Registry = Microsoft.Win32.Registry;
using VALMEBEX.Update.Common.DataObjects;
using VALMEBEX.Update.Common.Framework;
using VALMEBEX.Update.Common.Framework.I18N;
using VALMEBEX.Update.Common.Framework.Models;
using VALMEBEX.Update.Common.Utilities;
using VALMEBEX.Update.Repositories;
using Xunit;
using static VALMEBEX.Update.Tests.TestEnvironment;

namespace VALMEBEX.Update.Tests
{
    /// <summary>
    /// Looking up and downloading FM updates through the FM updater's container, from the local
    /// FTP (site 1, user and password) and HTTP (site 2) servers of .ci/servers, which each test
    /// starts when they are not running yet (and leaves running: .ci/run stops them). Each test
    /// stores the download sites and folder it uses.
    /// </summary>
    public class DownloadTests : IDisposable
    {
        // Nothing listens on the discard port: a stopped site.
        private const string StoppedSite = "ftp://127.0.0.1:9/fm/";

        /// <summary>
        /// The id names this instance's folders on both servers, so separate runs never share a
        /// site folder.
        /// </summary>
        private readonly string id = "download-" + Guid.NewGuid().ToString("N").Substring(0, 8);
        private readonly string work;
        private readonly IServiceLocator locator;
        private readonly IUpdaterSystemConfigurationRepository repository;

        public DownloadTests()
        {
            StartServers();
            work = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), id)).FullName;
            locator = Initializer.Initialize();
            repository = locator.Get<IUpdaterSystemConfigurationRepository>();
            InstallFmServer(work, "2.4.0.3");
            Site("ftp", "e-resept_FM_2_4_0_3.zip", "e-resept_FM_2_5_0_0.zip", "e-resept_FM_2_6_0_1.zip");
            Site("http", "e-resept_FM_2_5_1_0.zip", "e-resept_FM_2_7_0_0.zip");
            Directory.CreateDirectory(Path.Combine(work, "download"));
            // An earlier download already in the folder. The no-site test checks that it is the
            // only file left there.
            File.WriteAllText(Path.Combine(work, "download", "e-resept_FM_2_5_0_0.zip"), "downloaded before");
        }

        public void Dispose()
        {
            // Passing false means a missing key is not an error.
            Registry.LocalMachine.DeleteSubKeyTree(ServiceKey, false);
            Directory.Delete(Path.Combine(ServersDir, "ftp", id), true);
            Directory.Delete(Path.Combine(ServersDir, "http", id), true);
            Directory.Delete(work, true);
        }

        [Fact]
        public void PicksTheNewestNewerUpdateOnFtpSite1AndDownloadsItWithProgressRememberingTheSite()
        {
            Configure(new DownloadSite(DownloadMethod.Ftp, FtpUri + id + "/", User, Password));
            var lookup = locator.Get<ICheckForUpdate>().LookupForNewVersion();
            Assert.Equal(RemoteFileStatus.NewVersionAvailable, lookup.Result);
            // Site 1's index lists three zips and readme.txt, and three updates are counted, so
            // the readme is skipped.
            Assert.Equal(3, lookup.Updates.Count);
            Assert.Equal(FtpUri + id + "/e-resept_FM_2_6_0_1.zip", lookup.NewerUpdate.RemoteFileInfo.Uri);

            var progressModel = locator.Get<IProgressModel>();
            progressModel.UpdateVersion = lookup.NewerUpdate.PrintVersion;
            var reports = new List<ProgressReportInfo>();
            // Each progress report is cast and collected so its replace flag and text can be
            // checked afterwards.
            EventHandler report = (s, e) => reports.Add((ProgressReportInfo)e);
            progressModel.ProgressChanged += report;
            string local;
            try
            {
                local = locator.Get<IDownloader>().Download(lookup.NewerUpdate.RemoteFileInfo.Uri);
            }
            finally
            {
                // The handler is removed in finally, so it does not stay attached if the download
                // throws.
                progressModel.ProgressChanged -= report;
            }

            // The file lands in the configured download folder under its remote name, with the
            // same bytes as on the server.
            Assert.Equal(Path.Combine(work, "download", "e-resept_FM_2_6_0_1.zip"), local);
            Assert.Equal(File.ReadAllBytes(Path.Combine(ServersDir, "ftp", id, "e-resept_FM_2_6_0_1.zip")), File.ReadAllBytes(local));
            // Every report replaces the previous line, and the last one shows the printed version
            // 2.6.0 at 100.
            Assert.True(reports.Count > 2 && reports.All(x => x.ReplaceLast));
            Assert.Equal(I18NProperties.Instance.ProgressDownloadProgressMsg("2.6.0", "100"), reports.Last().SubText);
            // The site folder is remembered, not the file's URI.
            Assert.Equal(FtpUri + id + "/", repository.GetDownloadConfiguration().LastSuccessfulUri);
            Assert.Equal(new Version(2, 6, 0, 1), locator.Get<ICheckDownloadedVersion>().GetDownloadedVersion());

            // Site 1, read first now, has nothing newer than the download (the same release is not newer).
            Assert.Equal(RemoteFileStatus.NoNewVersionAvailable, locator.Get<ICheckForUpdate>().LookupForNewVersion().Result);
        }

        [Fact]
        public void FallsBackToHttpSite2WhenSite1RefusesThePassword()
        {
            // Site 1 with a wrong password, so the FTP login fails.
            var site1 = new DownloadSite(DownloadMethod.Ftp, FtpUri + id + "/", User, "wrong");
            Configure(site1);
            var lookup = locator.Get<ICheckForUpdate>().LookupForNewVersion();
            // The lookup fell through to site 2, whose newest zip is 2.7.0.0.
            Assert.Equal(HttpUri + id + "/e-resept_FM_2_7_0_0.zip", lookup.NewerUpdate.RemoteFileInfo.Uri);

            // A file asked for on site 1 comes from site 2, which is remembered.
            var local = locator.Get<IDownloader>().Download(site1.Uri + "e-resept_FM_2_7_0_0.zip");
            // Every zip begins with its own 23-character name, so this shows which file was
            // served.
            Assert.Equal("e-resept_FM_2_7_0_0.zip", File.ReadAllText(local).Substring(0, 23));
            Assert.Equal(HttpUri + id + "/", repository.GetDownloadConfiguration().LastSuccessfulUri);
        }

        [Fact]
        public void NoSiteReachableGivesTheErrorResultAndNoDownload()
        {
            // Both sites point at port 9, so neither answers.
            repository.Save(new DownloadConfiguration
            {
                DownloadSite1 = new DownloadSite(DownloadMethod.Ftp, StoppedSite, User, Password),
                DownloadSite2 = new DownloadSite(DownloadMethod.Http, "http://127.0.0.1:9/fm/", "", ""),
                DownloadFolder = Path.Combine(work, "download")
            });
            Assert.Equal(RemoteFileStatus.ErrorWhileRetrievingVersion, locator.Get<ICheckForUpdate>().LookupForNewVersion().Result);
            // With no site answering, Download returns null and writes nothing into the download
            // folder.
            Assert.Null(locator.Get<IDownloader>().Download(StoppedSite + "e-resept_FM_2_7_0_0.zip"));
            Assert.Equal(new[] { "e-resept_FM_2_5_0_0.zip" }, Directory.GetFiles(Path.Combine(work, "download")).Select(Path.GetFileName));
        }

        /// <summary>
        /// Site 2 is this test's HTTP folder with empty credentials; only site 1 changes from test
        /// to test.
        /// </summary>
        private void Configure(DownloadSite site1)
        {
            repository.Save(new DownloadConfiguration
            {
                DownloadSite1 = site1,
                DownloadSite2 = new DownloadSite(DownloadMethod.Http, HttpUri + id + "/", "", ""),
                DownloadFolder = Path.Combine(work, "download")
            });
        }

        /// <summary>
        /// A site folder on the server with its index file and the named zips (each 300 KB, starting
        /// with its own name).
        /// </summary>
        private void Site(string server, params string[] files)
        {
            var folder = Directory.CreateDirectory(Path.Combine(ServersDir, server, id)).FullName;
            foreach (var file in files)
            {
                File.WriteAllText(Path.Combine(folder, file), file + new string('x', 300000));
            }
            // The index lists the zips plus a readme.txt, which the lookup has to skip.
            File.WriteAllLines(Path.Combine(folder, DownloadClient.IndexFileName), files.Concat(new[] { "readme.txt" }));
        }
    }
}
