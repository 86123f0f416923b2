/*
 * Tests the plug-in containers and the updater's run decisions. Registries are checked by
 * resolving, from the global ObjectFactory, every VALMEBEX interface they register.
 * UpdateOrchestrator and the meta updater are then driven with fakes configured over that
 * container. Fake installs one FakeUpdate in six roles, and FakeHttpClient stands in for the meta
 * site. Both append to the shared calls list, so each test asserts the exact order of lookup,
 * download, install and extension steps. Run then reads the outcome back from the real progress
 * log by a version that carries this instance's random revision.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using StructureMap;
using VALMEBEX.Update.Bootstrapper;
using VALMEBEX.Update.Common;
using VALMEBEX.Update.Common.DataObjects;
using VALMEBEX.Update.Common.Framework;
using VALMEBEX.Update.Common.Utilities;
using VALMEBEX.Update.Extensions;
using VALMEBEX.Update.Meta;
using VALMEBEX.Update.Meta.MetaRepositories;
using VALMEBEX.Update.Repositories;
using VALMEBEX.Update.Utilities;
using Xunit;

namespace VALMEBEX.Update.Tests
{
    /// <summary>
    /// The containers the console program and the two plug-ins build, and the updater plug-in's
    /// decisions (stored mode, download only or install) over its real container and Database.sdf,
    /// with the network and the install replaced.
    /// </summary>
    public class RunnerTests : IDisposable
    {
        /// <summary>
        /// Each test instance gets its own temp folder, named from eight hex digits of a new GUID.
        /// The constructor creates it and Dispose deletes it recursively, along with any zip
        /// downloaded into it.
        /// </summary>
        private readonly string work = Path.Combine(Path.GetTempPath(), "runner-tests-" + Guid.NewGuid().ToString("N").Substring(0, 8));
        /// <summary>
        /// One list is shared by FakeUpdate and FakeHttpClient. Fake clears it before each
        /// scenario; the meta test starts from the fresh, empty list of a new instance.
        /// </summary>
        private readonly List<string> calls = new List<string>();

        /// <summary>
        /// Update versions of this test run only, as the progress log keeps the runs of earlier ones.
        /// </summary>
        private readonly int revision = new Random().Next(1000, 1000000);

        public RunnerTests()
        {
            TestEnvironment.UseEventLog();
            // The folder must exist before a fake download or the meta updater writes into it.
            Directory.CreateDirectory(work);
        }

        public void Dispose()
        {
            // A registry added again is ignored, so the fakes go with the container: it is built
            // anew as the console program and the two plug-ins build it.
            Bootstrapper.Initializer.Initialize();
            Meta.Initializer.Initialize();
            Update.Initializer.Initialize();
            // Recursive, so downloaded zips such as the meta test's go with the folder.
            Directory.Delete(work, true);
        }

        [Fact]
        public void ContainersResolveEveryRegisteredInterface()
        {
            // The console program's container, then the meta plug-in's additions on their own (the
            // bootstrapper loads it first), then the updater plug-in's.
            Bootstrapper.Initializer.Initialize();
            AssertResolves(new BootstrapperRegistry());
            // Only the constructor's effect on ObjectFactory matters here; the instance is
            // discarded.
            new MetaUpdateOrchestrator();
            AssertResolves(new MetaUpdateRegistry());
            new UpdateOrchestrator();
            // The final check runs after both plug-ins are loaded, over the union of all four
            // registries' interfaces.
            AssertResolves(new CommonRegistry(), new BootstrapperRegistry(), new MetaUpdateRegistry(), new FmUpdateRegistry());
        }

        /// <summary>
        /// A throwaway Container is built from each registry only to list the interfaces it
        /// registers. Each one is then resolved from the global ObjectFactory, where all the
        /// registries have been merged.
        /// </summary>
        private static void AssertResolves(params StructureMap.Registry[] registries)
        {
            var failures = new List<string>();
            foreach (var type in registries.SelectMany(x => new Container(x).Model.PluginTypes).Select(x => x.PluginType)
                         .Where(x => x.Namespace.StartsWith("VALMEBEX")).Distinct())
            {
                // Failures are collected rather than thrown, so one run reports every unresolvable
                // interface at once.
                try
                {
                    // GetAllInstances builds each registered instance, so a broken named instance
                    // fails even when the default builds.
                    Assert.NotEmpty(ObjectFactory.Container.GetAllInstances(type).Cast<object>());
                    // Interfaces with only named instances have no default, and GetInstance is
                    // skipped for them.
                    if (ObjectFactory.Container.Model.HasDefaultImplementationFor(type))
                    {
                        Assert.NotNull(ObjectFactory.GetInstance(type));
                    }
                }
                catch (Exception e)
                {
                    failures.Add(type.Name + ": " + e.Message);
                }
            }

            Assert.Empty(failures);
        }

        [Fact]
        public void StoredModeIsUsedWhenNoneIsGivenAndDownloadOnlyInstallsNothing()
        {
            var orchestrator = new UpdateOrchestrator();
            var locator = ObjectFactory.GetInstance<IServiceLocator>();
            var configuration = locator.Get<IUpdaterSystemConfigurationRepository>();
            // Database.sdf is real and shared, so the stored mode is read here and written back in
            // finally.
            var stored = configuration.Read().UpdateMode;
            try
            {
                // The newer and downloaded names are equal, so the file Download returns is the
                // one the lookup offered.
                Fake(newer: Name(1), downloaded: Name(1));
                configuration.Save(UpdateMode.Disabled);
                // With no mode given, the stored Disabled mode applies: no lookup, no download,
                // nothing recorded in calls.
                orchestrator.Update(null);
                Assert.Empty(calls);

                configuration.Save(UpdateMode.DownloadOnly);
                // DownloadOnly looks up and downloads, but neither installs nor runs the
                // extensions.
                orchestrator.Update(null);
                Assert.Equal(new[] { "lookup", "download " + Name(1) }, calls);
                // The progress log entry for version 9.1.0.revision records the DownloadOnly
                // action as successful.
                Assert.Equal(Tuple.Create(UpdaterAction.DownloadOnly, (bool?)true), Run(locator, 1));
            }
            finally
            {
                configuration.Save(stored);
            }
        }

        [Fact]
        public void InstallModeInstallsTheNewestDownloadedUpdateThenRunsTheExtensions()
        {
            var orchestrator = new UpdateOrchestrator();
            var locator = ObjectFactory.GetInstance<IServiceLocator>();

            Fake(newer: Name(2), downloaded: Name(2));
            // A full run goes lookup, download, install, then extensions, all for the same file.
            orchestrator.Update(UpdateMode.DownloadAndInstall, "/F");
            Assert.Equal(new[] { "lookup", "download " + Name(2), "install " + Name(2), "extensions" }, calls);
            Assert.Equal(Tuple.Create(UpdaterAction.DownloadAndInstall, (bool?)true), Run(locator, 2));

            // Nothing new on the sites: an update downloaded earlier and newer than the installed
            // version is installed; one that is not newer is not.
            Fake(newer: null, downloaded: Name(3), installResult: InstallResult.RolledBack);
            orchestrator.Update(UpdateMode.DownloadAndInstall);
            Assert.Equal(new[] { "lookup", "install " + Name(3), "extensions" }, calls);
            Assert.Equal(Tuple.Create(UpdaterAction.InstallOnly, (bool?)false), Run(locator, 3));

            Fake(newer: null, downloaded: "FM.Update_1_0_0_0.zip");
            orchestrator.Update(UpdateMode.DownloadAndInstall);
            Assert.Equal(new[] { "lookup", "extensions" }, calls);
        }

        [Fact]
        public void AFailedDownloadEndsTheRunAsFailedAndInstallsNothing()
        {
            var orchestrator = new UpdateOrchestrator();
            // The downloaded name is never reached: Download returns null, which ends the run.
            Fake(newer: Name(4), downloaded: Name(1), downloadFails: true);
            orchestrator.Update(UpdateMode.DownloadAndInstall);
            // No install and no extensions after the failed download.
            Assert.Equal(new[] { "lookup", "download " + Name(4) }, calls);
            // The failure is logged under the version the lookup offered, 9.4.0.revision, not the
            // one in the download folder.
            Assert.Equal(Tuple.Create(UpdaterAction.DownloadAndInstall, (bool?)false), Run(ObjectFactory.GetInstance<IServiceLocator>(), 4));
        }

        [Fact]
        public void MetaUpdaterInstallsOnlyAVerifiedNewerUpdaterFromTheMetaSites()
        {
            new MetaUpdateOrchestrator();
            var installs = 0;
            var valid = false;
            ObjectFactory.Configure(x =>
            {
                x.For<IHttpClient>().Use(new FakeHttpClient(calls, "FM.Update_0_0_1_0.zip", "FM.Update_99_0_0_0.zip", "FM.Update_98_0_0_0.zip"));
                x.For<IDownloadVerifier>().Use(new FakeVerifier(() => valid));
                x.For<Meta.Utilities.IInstallNewUpdater>().Use(new FakeInstaller(() => installs++));
            });
            var repository = ObjectFactory.GetInstance<IMetaUpdaterSystemConfigurationRepository>();
            var saved = repository.GetDownloadConfiguration();
            // Points the meta site at the fake client's address and downloads into work. The
            // stored configuration is put back in finally.
            repository.Save(new DownloadConfiguration { DownloadSite1 = new DownloadSite(DownloadMethod.Http, "http://127.0.0.1/meta", null, null), DownloadFolder = work });
            try
            {
                var metaUpdater = ObjectFactory.GetInstance<IMetaUpdater>();
                // Verification fails, so Update returns false and the installer is not called.
                Assert.False(metaUpdater.Update());
                valid = true;
                // With verification passing, the second run installs exactly once.
                Assert.True(metaUpdater.Update());
                Assert.Equal(1, installs);
                // Each run reads the index, then downloads only the highest version, 99.0.0.0.
                Assert.Equal(new[] { "index.txt", "FM.Update_99_0_0_0.zip", "index.txt", "FM.Update_99_0_0_0.zip" }, calls);
                Assert.True(File.Exists(Path.Combine(work, "FM.Update_99_0_0_0.zip")));
            }
            finally
            {
                repository.Save(saved);
            }
        }

        /// <summary>
        /// With revision 4321, Name(2) gives "FM.Update_9_2_0_4321.zip", which Run looks up as
        /// Version(9, 2, 0, 4321).
        /// </summary>
        private string Name(int minor)
        {
            return string.Format("FM.Update_9_{0}_0_{1}.zip", minor, revision);
        }

        private Tuple<UpdaterAction, bool?> Run(IServiceLocator locator, int minor)
        {
            // Single throws on zero or several matches. The random revision keeps earlier runs'
            // entries for the same minor out.
            var run = locator.Get<IProgressLogRepository>().GetAllProgressLogs().Single(x => x.Version == new Version(9, minor, 0, revision));
            return Tuple.Create(run.Action, run.Success);
        }

        /// <summary>
        /// Replaces the sites, the download folder's content, the installed version, the install
        /// and the extensions; the rest (mode, progress log, statistics) stays real.
        /// </summary>
        private void Fake(string newer, string downloaded, bool downloadFails = false, InstallResult installResult = InstallResult.Installed)
        {
            // The list is cleared in place, so FakeUpdate and the test keep sharing the same
            // reference.
            calls.Clear();
            // Downloaded is only a path under work; no file is created, and its name alone gives
            // the version.
            var fake = new FakeUpdate
            {
                Calls = calls, Newer = newer, Downloaded = Path.Combine(work, downloaded), DownloadFails = downloadFails, Result = installResult
            };
            // The same FakeUpdate object becomes the default for all six interfaces, replacing any
            // fake from an earlier scenario.
            ObjectFactory.Configure(x =>
            {
                x.For<ICheckForUpdate>().Use(fake);
                x.For<IDownloader>().Use(fake);
                x.For<ICheckDownloadedVersion>().Use(fake);
                x.For<ICheckCurrentVersion>().Use(fake);
                x.For<IUpdater>().Use(fake);
                x.For<IRunFmExtensions>().Use(fake);
            });
        }

        private class FakeUpdate : ICheckForUpdate, IDownloader, ICheckDownloadedVersion, ICheckCurrentVersion, IUpdater, IRunFmExtensions
        {
            public List<string> Calls;
            public string Newer, Downloaded;
            public bool DownloadFails;
            public InstallResult Result;

            public IFmNewVersionLookupResult LookupForNewVersion()
            {
                Calls.Add("lookup");
                // Without Newer the status is NoNewVersion and NewerUpdate stays unset; with it,
                // Ok and a fake site URI.
                var result = new FmNewVersionLookupResult(Newer == null ? RemoteFileStatus.NoNewVersion : RemoteFileStatus.Ok);
                if (Newer != null)
                {
                    result.NewerUpdate = new FmUpdateFileInfo(new UpdateFileInfo(Newer, "http://127.0.0.1/fm/" + Newer));
                }
                return result;
            }

            public string Download(string uri)
            {
                // Only the file name is recorded, so assertions compare it with Name(...).
                Calls.Add("download " + Path.GetFileName(uri));
                // A null result stands for a failed download.
                return DownloadFails ? null : Downloaded;
            }

            public Version GetDownloadedVersion()
            {
                // The version is taken by FmUpdateFileInfo from the downloaded file's name.
                return GetDownloadedVersionInfo().VersionWithRevision;
            }

            public FmUpdateFileInfo GetDownloadedVersionInfo()
            {
                return new FmUpdateFileInfo(new UpdateFileInfo(Path.GetFileName(Downloaded), Downloaded));
            }

            public Version GetCurrentVersion()
            {
                return new Version(2, 0, 0, 0);
            }

            public InstallResult Update(string updateFile, bool ignoreWarnings = false)
            {
                Calls.Add("install " + Path.GetFileName(updateFile));
                return Result;
            }

            public void Run(bool manual = false)
            {
                Calls.Add("extensions");
            }

            public event EventHandler OnCanCancelChange;

            public bool CanCancel
            {
                get { return false; }
            }

            public void Cancel()
            {
            }
        }

        /// <summary>
        /// A meta site whose index names the given files; each file is an empty zip.
        /// </summary>
        private class FakeHttpClient : IHttpClient
        {
            private readonly List<string> calls;
            private readonly string[] files;

            public FakeHttpClient(List<string> calls, params string[] files)
            {
                this.calls = calls;
                this.files = files;
            }

            public string DownloadString(string uri, ICredentials credentials)
            {
                // Fails the test unless the index is requested from the configured site plus
                // "/index.txt".
                Assert.Equal("http://127.0.0.1/meta/index.txt", uri);
                calls.Add("index.txt");
                return string.Join("\n", files);
            }

            public Stream OpenRead(string uri, ICredentials credentials, out long length)
            {
                // Records just the last URI segment, the file name.
                calls.Add(uri.Substring(uri.LastIndexOf('/') + 1));
                var zip = new MemoryStream();
                // Finish writes an empty zip's closing records into the stream.
                new ICSharpCode.SharpZipLib.Zip.ZipOutputStream(zip).Finish();
                length = zip.Length;
                // A fresh stream over the bytes starts at position 0; the written stream is
                // positioned at its end.
                return new MemoryStream(zip.ToArray());
            }
        }

        private class FakeVerifier : IDownloadVerifier
        {
            private readonly Func<bool> valid;

            public FakeVerifier(Func<bool> valid)
            {
                this.valid = valid;
            }

            /// <summary>
            /// The folder is ignored; the answer is whatever the delegate returns at this moment.
            /// </summary>
            public bool VerifyDownload(string folder)
            {
                return valid();
            }
        }

        private class FakeInstaller : Meta.Utilities.IInstallNewUpdater
        {
            private readonly Action install;

            public FakeInstaller(Action install)
            {
                this.install = install;
            }

            public void Install()
            {
                install();
            }
        }
    }
}
