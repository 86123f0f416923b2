/*
 * Finds extension zips on the configured download sites and unpacks them. It then runs each
 * verified extension that is not yet mapped, and reports to the progress screen, the progress log
 * and active notifications. Run calls Fetch for the downloaded list, then asks the extensions
 * manager for the verified local folders, warns about downloads without a match, and runs the rest
 * one by one through RunExtension. Each return path of Run closes the entry opened by
 * StartExtensions with one EndUpdate. When fetching succeeded, the unpacked folders are deleted at
 * the end whether or not anything ran.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using VALMEBEX.Update.Common.DataObjects;
using VALMEBEX.Update.Common.Framework.I18N;
using VALMEBEX.Update.Common.Framework.Logging;
using VALMEBEX.Update.Common.Framework.Models;
using VALMEBEX.Update.Common.Utilities;
using VALMEBEX.Update.Repositories;
using VALMEBEX.Update.Utilities;

namespace VALMEBEX.Update.Extensions
{
    /// <summary>
    /// An extension is a zip named "Name_Version.zip" in the index of an extension download site. It
    /// is unzipped into the extensions folder (the download folder's Extensions), kept only when its
    /// checksum file verifies, and run once per version: Name.exe in its folder is started and waited
    /// for, each line it writes goes to the extensions log, and exit code 0 is success.
    /// </summary>
    public class RunFmExtensions : IRunFmExtensions
    {
        private readonly IUpdaterSystemConfigurationRepository systemConfiguration;
        private readonly IDownloadClient downloadClient;
        private readonly IUnzip unzip;
        private readonly IDirectory directory;
        private readonly IFile file;
        private readonly IPath path;
        private readonly IExtensionsManager extensionsManager;
        private readonly IExtensionsLogger extensionsLogger;
        private readonly IProgressLogger progressLogger;
        private readonly IProgressModel progressModel;
        private readonly IActiveNotificationSender activeNotificationSender;
        private readonly ILog log;

        private static I18NProperties I18N
        {
            get { return I18NProperties.Instance; }
        }

        public RunFmExtensions(IUpdaterSystemConfigurationRepository systemConfiguration, IDownloadClient downloadClient,
            IUnzip unzip, IDirectory directory, IFile file, IPath path, IExtensionsManager extensionsManager,
            IExtensionsLogger extensionsLogger, IProgressLogger progressLogger, IProgressModel progressModel,
            IActiveNotificationSender activeNotificationSender, ILog log)
        {
            this.systemConfiguration = systemConfiguration;
            this.downloadClient = downloadClient;
            this.unzip = unzip;
            this.directory = directory;
            this.file = file;
            this.path = path;
            this.extensionsManager = extensionsManager;
            this.extensionsLogger = extensionsLogger;
            this.progressLogger = progressLogger;
            this.progressModel = progressModel;
            this.activeNotificationSender = activeNotificationSender;
            this.log = log;
        }

        /// <summary>
        /// manual is handed to the progress log's StartExtensions; StatusModel.RunExtensions passes
        /// true.
        /// </summary>
        public void Run(bool manual = false)
        {
            progressLogger.StartExtensions(I18N.ProgressLogStartExtensions, manual);
            progressModel.ReportMessage(I18N.ProgressLookingForExtensions);

            var downloaded = Fetch();
            // Null means every configured site failed to list. An empty list, from having no site
            // configured, carries on, so local extensions are still looked at.
            if (downloaded == null)
            {
                progressModel.ReportMessage(I18N.ProgressFailedToAccessExtensionsFolder);
                progressLogger.EndUpdate(I18N.ProgressFailedToAccessExtensionsFolder, false);
                return;
            }

            // GetLocalExtensions deletes every folder whose checksum does not verify.
            var localExtensions = extensionsManager.GetLocalExtensions().ToList();
            // A downloaded zip with no verified local folder of the same Name and PrintVersion
            // only produces a warning and is never run. For example, a failed download of Tool_1.2
            // leaves no verified Tool 1.2 folder, so one warning names Tool.
            downloaded.Where(x => !localExtensions.Any(e => e.Name == x.Name && e.PrintVersion == x.PrintVersion)).ToList()
                .ForEach(x => progressLogger.LogWarning(I18N.LogDownloadedExtensionIsNotValid(x.Name)));

            // Only local extensions for which MapExtension returns null are run. Each one that
            // succeeds is then registered through RegisterExtensionInDb.
            var newExtensions = localExtensions.Where(x => extensionsManager.MapExtension(x.Name, x.PrintVersion) == null).ToList();
            if (!newExtensions.Any())
            {
                // The unpacked folders are removed even when nothing is new.
                extensionsManager.DeleteExtensions(localExtensions);
                progressModel.ReportMessage(I18N.ProgressNoNewExtensionsAvailable);
                progressLogger.EndUpdate(I18N.ProgressNoNewExtensionsAvailable, true);
                return;
            }

            progressLogger.LogProgress(I18N.ProgressLogExtensionStart(newExtensions.Count));
            // These counts feed the final message, and the log entry ends as successful only when
            // failed stays 0.
            int installed = 0, failed = 0;
            foreach (var extension in newExtensions)
            {
                progressModel.ReportMessage(I18N.ProgressInstallingExtensionsNamed(extension.Name, extension.PrintVersion));
                progressLogger.LogProgress(I18N.ProgressLogStartingToInstallExtension(extension.Name, extension.PrintVersion));
                var success = RunExtension(extension);
                if (success)
                {
                    installed++;
                    extensionsManager.RegisterExtensionInDb(extension);
                    progressLogger.LogProgress(I18N.ProgressLogExtensionInstallCompleted);
                }
                else
                {
                    failed++;
                    progressLogger.LogError(I18N.ProgressLogExtensionInstallFailed(extension.Name, extension.PrintVersion));
                }

                // A notification goes out for every extension run, whether it succeeded or failed.
                activeNotificationSender.SendExtensionNotification(success, extension.Name);
            }

            extensionsManager.DeleteExtensions(localExtensions);
            progressModel.ReportMessage(I18N.ProgressFinishedExtensions(installed, failed));
            progressLogger.EndUpdate(I18N.ProgressLogInstallExtensionsResult(installed, failed), failed == 0);
        }

        /// <summary>
        /// Downloads and unzips the zips of the first extension site that can be read (the last
        /// successful one first) and returns them; null when a site is configured and none can be read.
        /// </summary>
        private List<ExtensionFileInfo> Fetch()
        {
            var configuration = systemConfiguration.GetExtensionConfiguration();
            // Null sites are dropped, and the site whose Uri equals LastSuccessfulUri goes first;
            // OrderBy keeps the configured order otherwise. For example, if site 2 last worked,
            // site 2 is tried before site 1.
            var sites = new[] { configuration.DownloadSite1, configuration.DownloadSite2 }
                .Where(x => x != null)
                .OrderBy(x => x.Uri == configuration.LastSuccessfulUri ? 0 : 1)
                .ToList();
            // No configured site gives an empty list rather than null, so Run does not report a
            // failed access.
            if (!sites.Any())
            {
                return new List<ExtensionFileInfo>();
            }

            foreach (var site in sites)
            {
                IList<UpdateFileInfo> files;
                try
                {
                    files = downloadClient.ListFiles(site);
                }
                catch (Exception ex)
                {
                    // A site that cannot be listed is skipped for the next one. The first site
                    // that lists returns at once, even when it holds no zips.
                    log.Verbose(ex.Message);
                    continue;
                }

                // The configuration is saved only when the working site differs from the stored
                // one.
                if (configuration.LastSuccessfulUri != site.Uri)
                {
                    configuration.LastSuccessfulUri = site.Uri;
                    systemConfiguration.SaveExtensionConfig(configuration);
                }

                directory.CreateDirectory(configuration.DownloadFolder);
                var extensions = new List<ExtensionFileInfo>();
                // Only .zip names count, in any letter case.
                foreach (var remoteFile in files.Where(x => x.Filename.EndsWith(".zip", StringComparison.OrdinalIgnoreCase)))
                {
                    var zipFile = path.Combine(configuration.DownloadFolder, remoteFile.Filename);
                    // LocalPath starts as the zip path minus its four-character extension, so
                    // Tool_1.2.zip gives Tool_1.2 in the download folder. It is replaced by the
                    // unzip result when both download and unzip succeed.
                    var extension = new ExtensionFileInfo { LocalPath = zipFile.Substring(0, zipFile.Length - ".zip".Length) };
                    try
                    {
                        downloadClient.DownloadFile(site, remoteFile.Filename, zipFile, null);
                        extension.LocalPath = unzip.UnzipFileToDefaultDirectory(zipFile);
                    }
                    catch (Exception ex)
                    {
                        // A failed download or unzip is only logged verbosely. The entry is still
                        // added, so Run can warn about it when no verified folder matches.
                        log.Verbose(ex.Message);
                    }

                    // The zip is removed whether or not unzipping worked; only the unpacked folder
                    // stays.
                    if (file.Exists(zipFile))
                    {
                        file.Delete(zipFile);
                    }

                    extensions.Add(extension);
                }

                return extensions;
            }

            // Reached only when every configured site failed to list.
            return null;
        }

        /// <summary>
        /// Name and Version of the extensions log are set first, as every entry is tagged with them.
        /// </summary>
        private bool RunExtension(ExtensionFileInfo extension)
        {
            extensionsLogger.Name = extension.Name;
            extensionsLogger.Version = extension.PrintVersion;
            extensionsLogger.LogStart();
            try
            {
                // The executable is Name.exe inside the unpacked folder. It runs from that folder
                // without a shell or a window, which lets its output be redirected.
                var startInfo = new ProcessStartInfo(path.Combine(extension.LocalPath, extension.Name + ".exe"))
                {
                    WorkingDirectory = extension.LocalPath,
                    UseShellExecute = false,
                    RedirectStandardOutput = true,
                    CreateNoWindow = true
                };
                using (var process = Process.Start(startInfo))
                {
                    string line;
                    // Output is read to its end before WaitForExit. Waiting first could block for
                    // good if the child fills the output pipe.
                    while ((line = process.StandardOutput.ReadLine()) != null)
                    {
                        extensionsLogger.LogProgress(line);
                    }

                    process.WaitForExit();
                    // The exit code is logged in invariant form, and only 0 counts as success.
                    extensionsLogger.LogEnd(process.ExitCode.ToString(CultureInfo.InvariantCulture));
                    return process.ExitCode == 0;
                }
            }
            catch (Exception ex)
            {
                // A start failure, such as a missing Name.exe, ends the extension's log with the
                // exception message and counts as a failure.
                extensionsLogger.LogEnd(ex.Message);
                return false;
            }
        }
    }
}
