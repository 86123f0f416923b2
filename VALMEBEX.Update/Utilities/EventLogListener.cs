/*
 * Starts the application server through a caller-supplied action. It then polls every 500 ms until
 * an entry from a specific source in the Windows application event log reports that the server
 * started, or until the wait limit or a cancel ends the wait. EventLogOnEntryWritten runs on the
 * event log callback and sets flags that the polling loop reads. A migration-failed entry makes
 * the loop enable cancelling, stop the server and start it again. Cancel takes effect only from
 * the first such failure until the wait returns.
 */
using System;
using System.Diagnostics;
using System.Threading;
using VALMEBEX.Update.Common.Framework;
using VALMEBEX.Update.Common.Framework.Logging;
using VALMEBEX.Update.Common.Framework.Models;
using VALMEBEX.Update.Common.Framework.I18N;

namespace VALMEBEX.Update.Utilities
{
    public class EventLogListener : IEventLogListener, ICanCancel
    {
        private readonly IClock clock;
        private readonly IProgressModel progressModel;
        private readonly ILog log;
        private readonly IApplicationServer applicationServer;
        private const string LogName = "application";

        /// <summary>
        /// These flags are written by the event handler or by Cancel and read by the polling loop.
        /// </summary>
        private bool allOk;
        private bool migrationFailed;
        private bool logProgress;
        private bool cancelMigration;
        private bool canCancel;
        public event EventHandler OnCanCancelChange;

        private I18NProperties I18N { get { return I18NProperties.Instance; } }

        /// <summary>
        /// OnCanCancelChange is raised only when the value actually changes.
        /// </summary>
        public bool CanCancel
        {
            get
            {
                return canCancel;
            }
            private set
            {
                if (canCancel != value)
                {
                    canCancel = value;
                    if (OnCanCancelChange != null)
                    {
                        OnCanCancelChange(this, EventArgs.Empty);
                    }
                }
            }
        }

        public EventLogListener(IClock clock, IProgressModel progressModel, ILog log, IApplicationServer applicationServer)
        {
            this.clock = clock;
            this.progressModel = progressModel;
            this.log = log;
            this.applicationServer = applicationServer;
            CanCancel = cancelMigration = false; //Sets both properties without notification of change
        }

        public bool StartAndWaitForFmAppServerToCompleteBootUp(Action startAppServer,
            int? maxWaitSeconds = null, bool showProgress = true)
        {
            EventLog eventLog = null;
            try
            {
                var startTime = clock.Now;
                // The flags are reset on every call so that state from an earlier wait is not
                // carried over.
                allOk = false;
                migrationFailed = false;
                cancelMigration = false;
                logProgress = showProgress;
                // The handler is attached before the server starts, so entries written during
                // startup are seen.
                eventLog = new EventLog(LogName) { EnableRaisingEvents = true };
                eventLog.EntryWritten += EventLogOnEntryWritten;
                startAppServer();
                while (!allOk && CanWaitMore(startTime, maxWaitSeconds))
                {
                    if (migrationFailed)
                    {
                        // Cancelling becomes possible once a migration has failed. The failure
                        // flag is then cleared, so the next failed entry triggers another restart.
                        CanCancel = true;
                        RestartAppServer(startAppServer);
                        migrationFailed = false;
                    }
                    else if (!applicationServer.IsRunning)
                    {
                        // fm-app-server.exe may die in the middle of migrating, so start it again unless all is OK
                        startAppServer();
                    }
                    Thread.Sleep(500);
                }
            }
            finally
            {
                CanCancel = false;
                // Detached and disposed on an exception too.
                if (eventLog != null)
                {
                    eventLog.EntryWritten -= EventLogOnEntryWritten;
                    eventLog.Dispose();
                }
            }
            // A cancel turns a success into false.
            return allOk && !cancelMigration;
        }

        private void RestartAppServer(Action startAppServer)
        {
            applicationServer.StopWithRetry();
            startAppServer();
        }

        private bool CanWaitMore(DateTime startTime, int? maxWaitSeconds)
        {
            // A cancel ends the wait before any time rule is checked.
            if (cancelMigration)
            {
                return false;
            }
            if (maxWaitSeconds != null)
            {
                // An explicit limit replaces the hour and business-hours rules completely.
                return clock.Now < startTime.AddSeconds(maxWaitSeconds.Value);
            }
            // We'll give the migration at least one hour managed wait time.
            var hasWaitedLessThanOneHour = clock.Now.AddHours(-1) < startTime;
            // We'll give the migration unlimited wait time DURING business hours, that is Mon-Fri 06:00 to 19:59.
            var isBusinessHours =
                clock.Today.DayOfWeek != DayOfWeek.Saturday &&
                clock.Today.DayOfWeek != DayOfWeek.Sunday;
            if (isBusinessHours)
            {
                // Hours 6 through 19 count as business hours. For example, a wait that starts
                // Tuesday at 09:00 ends after 10:00. A wait that starts at 19:30 keeps going past
                // 20:00, because hour 20 is outside business hours.
                isBusinessHours = clock.Now.Hour > 5 && clock.Now.Hour < 20;
            }
            return hasWaitedLessThanOneHour || !isBusinessHours;
        }

        private void EventLogOnEntryWritten(object sender, EntryWrittenEventArgs entry)
        {
            if (entry.Entry.Source == "eResept Forskrivningsmodul Server")
            {
                var id = entry.Entry.InstanceId; // 20140=Started, 20141=Completed, 20142=Failed
                // Only the failed entry changes state. The started and completed entries only
                // report progress.
                switch ((id - 20140L))
                {
                    case 0: LogProgress(I18N.ProgressInstallProgressMigrationsStarted); break;
                    case 1: LogProgress(I18N.ProgressInstallProgressMigrationsCompleted); break;
                    case 2:
                        LogProgress(I18N.ProgressInstallProgressMigrationsFailed);
                        log.Trace(new FmMigrationFailed(string.Format("ID {0} found in application event log, application server not starting yet", entry.Entry.InstanceId)));
                        migrationFailed = true;
                        break;
                }
                if (id == 20180L) // ID of "fm-app-server.exe started" event
                {
                    LogProgress(I18N.ProgressInstallProgressBootUpFmAppServer);
                    // The loop sees this flag on its next pass and stops waiting.
                    allOk = true;
                }
            }
        }

        private void LogProgress(string progressString)
        {
            if (logProgress)
            {
                // Each reported entry advances progress by 5 steps.
                progressModel.ReportProgressInSteps(5, progressString);
            }
        }

        public void Cancel()
        {
            // When cancelling is not allowed, this sets the flag to false, so an early request is
            // dropped rather than remembered.
            cancelMigration = CanCancel;
        }
    }
}
