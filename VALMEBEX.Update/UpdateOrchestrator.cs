using System;
using System.ComponentModel.Composition;
using VALMEBEX.Update.Common;
using VALMEBEX.Update.Common.DataObjects;
using VALMEBEX.Update.Common.Framework;
using VALMEBEX.Update.Common.Framework.I18N;
using VALMEBEX.Update.Common.Framework.SchemaMigration;
using VALMEBEX.Update.Common.Utilities;
using VALMEBEX.Update.Extensions;
using VALMEBEX.Update.Repositories;
using VALMEBEX.Update.Utilities;

namespace VALMEBEX.Update
{
    /// <summary>
    /// The updater plug-in's MEF export. Loading it sets up the container and brings the updater's
    /// database up to date; Update resolves what it needs when it runs. The actions (/F, /L) are
    /// passed on by the bootstrapper and not used here.
    /// </summary>
    [Export(typeof(IUpdateOrchestrator))]
    public class UpdateOrchestrator : IUpdateOrchestrator
    {
        private readonly IServiceLocator serviceLocator;

        /// <summary>
        /// True from StartUpdate until EndUpdate, so a run that throws is still ended in the log.
        /// </summary>
        private bool runStarted;

        public UpdateOrchestrator()
        {
            serviceLocator = Initializer.Initialize();
            serviceLocator.Get<IDatabaseSchemaMigrator>().Migrate();
        }

        private static I18NProperties I18N
        {
            get { return I18NProperties.Instance; }
        }

        /// <summary>
        /// With no mode the stored one is used (the scheduled run passes none). A newer update on
        /// the download sites is downloaded; in the install mode the newest downloaded update that
        /// is newer than the installed version is installed, then the extensions run.
        /// </summary>
        public void Update(UpdateMode? updateMode, params string[] actions)
        {
            var mode = updateMode ?? serviceLocator.Get<IUpdaterSystemConfigurationRepository>().Read().UpdateMode;
            if (mode == UpdateMode.Disabled)
            {
                return;
            }

            var install = mode != UpdateMode.DownloadOnly;
            var progressLogger = serviceLocator.Get<IProgressLogger>();
            var lookup = serviceLocator.Get<ICheckForUpdate>().LookupForNewVersion();
            serviceLocator.Get<IUpdaterStatisticsRepository>().SetLastCheckTime();

            runStarted = false;
            try
            {
                if (lookup != null && lookup.Result == RemoteFileStatus.Ok && lookup.NewerUpdate != null)
                {
                    var newer = lookup.NewerUpdate;
                    progressLogger.StartUpdate(newer.VersionWithRevision,
                        install ? I18N.ProgressLogStartAutomaticDownloadAndUpdate(newer.PrintVersion) : I18N.ProgressLogStartAutomaticDownload(newer.PrintVersion),
                        false, install ? UpdaterAction.DownloadAndInstall : UpdaterAction.DownloadOnly);
                    runStarted = true;
                    if (serviceLocator.Get<IDownloader>().Download(newer.RemoteFileInfo.Uri) == null)
                    {
                        EndRun(progressLogger, install ? I18N.ProgressLogUpdateDownloadFailed : I18N.ProgressLogDownloadFailed(newer.RemoteFileInfo.Uri), false);
                        return;
                    }

                    progressLogger.LogProgress(I18N.ProgressLogDownloadSuccessful);
                    if (!install)
                    {
                        EndRun(progressLogger, I18N.ProgressLogNoInstallationPerformed, true);
                        return;
                    }
                }

                if (install)
                {
                    Install(progressLogger);
                }
            }
            catch (Exception)
            {
                if (runStarted)
                {
                    EndRun(progressLogger, I18N.ProgressLogUpdateError, false);
                }
                throw;
            }

            if (install)
            {
                serviceLocator.Get<IRunFmExtensions>().Run();
            }
        }

        private void EndRun(IProgressLogger progressLogger, string text, bool success)
        {
            runStarted = false;
            progressLogger.EndUpdate(text, success);
        }

        /// <summary>
        /// An update downloaded earlier is installed as an update of its own (InstallOnly) when it
        /// is newer than the installed version.
        /// </summary>
        private void Install(IProgressLogger progressLogger)
        {
            var local = serviceLocator.Get<ICheckDownloadedVersion>().GetDownloadedVersionInfo();
            if (local == null)
            {
                if (runStarted)
                {
                    progressLogger.LogError(I18N.ProgressLogLocalUpdateIsNullAfterSuccessfulDownload);
                    EndRun(progressLogger, I18N.ProgressLogUpdateError, false);
                }
                return;
            }

            if (!runStarted)
            {
                var current = serviceLocator.Get<ICheckCurrentVersion>().GetCurrentVersion();
                if (current != null && local.VersionWithRevision <= current)
                {
                    return;
                }
                progressLogger.StartUpdate(local.VersionWithRevision, I18N.ProgressLogStartAutomaticUpdate(local.PrintVersion), false, UpdaterAction.InstallOnly);
                runStarted = true;
            }

            var result = serviceLocator.Get<IUpdater>().Update(local.RemoteFileInfo.Uri);
            switch (result)
            {
                case InstallResult.Installed:
                    EndRun(progressLogger, I18N.ProgressLogUpdateSuccess, true);
                    break;
                case InstallResult.RolledBack:
                    EndRun(progressLogger, I18N.ProgressLogUpdateRolledback, false);
                    break;
                default:
                    EndRun(progressLogger, I18N.ProgressLogUpdateError, false);
                    break;
            }
        }
    }
}
