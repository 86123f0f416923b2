/*
 * Stops and restarts the application server service to show that it can be cycled, and is tagged
 * to be excluded from the UI. It first waits out any start already in progress, then stops the
 * service if it is not stopped. It then passes BootUpFm to the event log listener's start-and-wait
 * call and judges the result from that call's return value and the service state afterwards.
 */
using VALMEBEX.Update.Common.Framework.Logging;
using VALMEBEX.Update.Common.Utilities;
using VALMEBEX.Update.Utilities;

namespace VALMEBEX.Update.Prerequisites
{
    /// <summary>
    /// Perform a Check on The FM application sever that it can stopped and restarted
    /// </summary>
    public class AppServerServiceCanRestart : Prerequisite
    {
        private readonly IApplicationServer applicationServer;
        private readonly IThread thread;
        private readonly IEventLogListener eventLogListener;

        public override FilterTag Tag
        {
            get { return FilterTag.ExcludeFromUi; }
        }

        public AppServerServiceCanRestart (
            IApplicationServer applicationServer,
            IThread thread,
            IEventLogListener eventLogListener, 
            ILog log) : base(log)
        {
            this.applicationServer = applicationServer;
            this.thread = thread;
            this.eventLogListener = eventLogListener;
            order = 6;
        }

        public override PrerequisiteResult CheckPrerequisiteFails()
        {
            var prerequisiteResult = new PrerequisiteResult();

            if (applicationServer.IsStarting)
            {
                //wait for service to start
                var retryCount = 0;
                // Polls up to 30 times, 500 ms apart (about 15 seconds), and then carries on even
                // if the service is still starting.
                while (applicationServer.IsStarting)
                {
                    retryCount++;
                    thread.Sleep(500);

                    if (retryCount >= 30) break;
                }
            }

            //stop it with retry if its not stopped
            if (!applicationServer.IsStopped)
            {
                applicationServer.StopWithRetry();
            }
            //start it back up
            if (applicationServer.IsStopped)
            {
                
                // Reports the missing event only when the listener returns false while the service
                // is running. If the service is not running, the next branch reports that it did
                // not start, whatever the listener returned.
                if (!eventLogListener.StartAndWaitForFmAppServerToCompleteBootUp(BootUpFm, 30, false) && applicationServer.IsRunning)
                {
                    prerequisiteResult = new PrerequisiteResult()
                    {
                        Message = I18N.PrerequisiteAppServerServiceCanRestartEventMissing,
                        Result = CheckResult.Error
                    };
                }
                //fail if it's not running
                else if (!applicationServer.IsRunning)
                {
                    prerequisiteResult = new PrerequisiteResult()
                    {
                        Message = I18N.PrerequisiteAppServerServiceCanRestartDidNotStart,
                        Result = CheckResult.Error
                    };
                }
            }
            else
            {
                // Reached when the service is still not stopped after StopWithRetry, so no restart
                // is attempted.
                prerequisiteResult = new PrerequisiteResult()
                {
                    Message = I18N.PrerequisiteAppServerServiceCanRestartDidNotStop,
                    Result = CheckResult.Error
                };
            }

            return prerequisiteResult;
        }

        /// <summary>
        /// Starts the service and polls IsRunning up to 60 times, 500 ms apart (about 30 seconds).
        /// It returns without an error when time runs out, so the caller has to check IsRunning
        /// itself.
        /// </summary>
        private void BootUpFm()
        {
            applicationServer.Start();

            //wait for service to start
            var retryCount = 0;
            while (!applicationServer.IsRunning)
            {
                retryCount++;
                thread.Sleep(500);

                if (retryCount >= 60) break;
            }
        }
    }
}
