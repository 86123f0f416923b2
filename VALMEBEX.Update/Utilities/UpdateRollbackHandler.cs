/*
 * Rolls back a failed update in a fixed order: stop the application server, restore the database
 * backup, restore the server folder, restore all client folders, then start the server again. Each
 * stage reports progress through IProgressModel. A stage that fails ends the run through
 * ReportRollbackFailure, and the success message is reported only if every stage passes.
 * Exceptions not handled inside a stage are written to DebugLogger and reported the same way.
 */
using System;
using System.Threading;
using VALMEBEX.Update.Common.Exceptions;
using VALMEBEX.Update.Common.Framework.Logging;
using VALMEBEX.Update.Common.Framework.Models;
using VALMEBEX.Update.DataObjects;
using I18N = VALMEBEX.Update.Common.Framework.I18N.I18NProperties;

namespace VALMEBEX.Update.Utilities
{
    public class UpdateRollbackHandler : IUpdateRollbackHandler
    {
        #region Delcarations

        private readonly IApplicationServer applicationServer;
        private readonly IDatabaseBackupManager databaseBackupManager;
        private readonly IRestoreClientFiles restoreClientFiles;
        private readonly IRestoreAppserverFiles restoreAppserverFiles;
        private readonly IProgressModel progressModel;
        private readonly IProgressLogger progressLogger;
        private readonly ILog log;
        private readonly IActiveNotificationSender activeNotications;

        #endregion

        #region Constructor

        public UpdateRollbackHandler(IApplicationServer applicationServer, IDatabaseBackupManager databaseBackupManager,
            IRestoreClientFiles restoreClientFiles, IRestoreAppserverFiles restoreAppserverFiles,
            IProgressModel progressModel, IProgressLogger progressLogger, ILog log, IActiveNotificationSender activeNotications)
        {
            this.applicationServer = applicationServer;
            this.databaseBackupManager = databaseBackupManager;
            this.restoreClientFiles = restoreClientFiles;
            this.restoreAppserverFiles = restoreAppserverFiles;
            this.progressModel = progressModel;
            this.progressLogger = progressLogger;
            this.log = log;
            this.activeNotications = activeNotications;
        }

        #endregion

        /// <summary>
        /// Type and property share the I18N alias name; the property returns the shared instance.
        /// </summary>
        private static I18N I18N
        {
            get { return I18N.Instance; }
        }

        #region Methods

        public void RollbackAll(IDbBackupInfo dbBackupInfo, Action<string> reportProgress)
        {
            try
            {
                progressModel.ReportProgressInSteps(5, I18N.ProgressRollbackBeginMessage(I18N.ProgressRollbackStopFmAppserver));
                progressLogger.LogProgress(I18N.ProgressLogRollback);

                // Stop AppServer service
                int retryCount = 0;
                // retryCount runs from 0 through 5, so Stop is tried up to six times with a
                // 2-second pause after each, about 12 seconds at most; the loop ends early once
                // IsStopped is true.
                while (!applicationServer.IsStopped && retryCount <= 5)
                {
                    try
                    {
                        // Only InvalidOperationException is traced and retried; any other
                        // exception leaves the loop and ends the rollback in the outer catch.
                        applicationServer.Stop();
                    }
                    catch (InvalidOperationException e)
                    {
                        // Catch the exception, and retry in the while loop.
                        log.Trace(new ErrorWhenStoppingService(e), false);
                    }

                    retryCount++;
                    Thread.Sleep(2000);
                }

                progressModel.ReportProgressInSteps(5, I18N.ProgressRollbackBeginMessage(I18N.ProgressRollbackVerifyBackup));

                // Verify backup
                if (!applicationServer.IsStopped || !databaseBackupManager.ExistsDbBackup(dbBackupInfo) ||
                    !databaseBackupManager.Restore(dbBackupInfo, reportProgress))
                {
                    // The condition above short-circuits: with the server stopped, the database
                    // Restore has already run inside it, so the message separates a server that
                    // would not stop from a missing backup or a failed restore.
                    ReportRollbackFailure(applicationServer.IsStopped
                                              ? I18N.ProgressRollbackReportInvalidBackupOrFailedRestore
                                              : I18N.ProgressRollbackReportAppServerNotStopped);
                    return;
                }

                try
                {
                    // Restore AppServer
                    progressModel.ReportProgressInSteps(5, I18N.ProgressRollbackBeginMessage(I18N.ProgressRollbackRestoreAppServer));
                    // Server files are restored before client files; if this throws
                    // AppserverRestoreFailedException, client folders are left as they are.
                    restoreAppserverFiles.RestoreAppserverFolder();

                    // Restore Client
                    progressModel.ReportProgressInSteps(5, I18N.ProgressRollbackBeginMessage(I18N.ProgressRollbackRestoreClient));
                    // A ClientRestoreFailedException is not caught here; it ends the rollback
                    // through the outer catch, which reports its message.
                    restoreClientFiles.RestoreAllClientFolders();
                }
                catch (AppserverRestoreFailedException)
                {
                    ReportRollbackFailure(I18N.ProgressRollbackReportFailedAppserverRestore);
                    return;
                }

                // Start AppServer service
                retryCount = 0;
                // Each pass calls Start, then polls IsRunning every 500 ms up to 60 times, about
                // 30 seconds; after the fifth pass that ends without the server running, the loop
                // breaks. The loop also ends once IsStarting is true, leaving the check below to
                // decide.
                while (!applicationServer.IsStarting && !applicationServer.IsRunning)
                {
                    retryCount++;
                    progressModel.ReportProgressInSteps(5, I18N.ProgressRollbackBeginMessage(I18N.ProgressAppserverStarting(retryCount, 5)));
                    progressLogger.LogProgress(I18N.ProgressLogStartingServer);
                    applicationServer.Start();

                    int waitCount = 0;
                    while (!applicationServer.IsRunning)
                    {
                        waitCount++;
                        Thread.Sleep(500);
                        if (waitCount >= 60)
                            break;
                    }

                    if (!applicationServer.IsRunning && retryCount >= 5)
                        break;
                }

                // A server that is still only starting, or not running after five attempts, counts
                // as failed.
                if (!applicationServer.IsRunning)
                {
                    ReportRollbackFailure(I18N.ProgressRollbackReportAppServerNotStarted);
                    return;
                }
            }
            catch (Exception error)
            {
                VALMEBEX.Update.Common.Utilities.DebugLogger.Log("Error during rollback: " + error);
                ReportRollbackFailure(error.Message);
                return;
            }

            // Reached only when every stage finished without reporting a failure.
            progressModel.ReportMessage(I18N.ProgressRollbackReportSuccess);
        }

        /// <summary>
        /// Single failure path: shows the message in the progress model and sends the
        /// failed-rollback notification with the same text.
        /// </summary>
        private void ReportRollbackFailure(string message)
        {
            progressModel.ReportRollbackErrorMessage(message);
            activeNotications.SendFailedRollbackNotification(message);
        }

        #endregion
    }
}
