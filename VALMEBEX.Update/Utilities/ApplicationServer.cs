using System;
using System.IO;
using System.ServiceProcess;
using VALMEBEX.Update.Common.Framework.Logging;
using VALMEBEX.Update.Common.Utilities;

namespace VALMEBEX.Update.Utilities
{
    /// <summary>
    /// The FM application server, the Windows service "eResept Forskrivningsmodul Server". Its
    /// folder is the folder of the service's executable, and the installed FM version is that
    /// executable's version. While the service is not installed it is neither running, starting
    /// nor stopped, and has no folder.
    /// </summary>
    public class ApplicationServer : IApplicationServer
    {
        public const string ServiceName = "eResept Forskrivningsmodul Server";

        private readonly IServiceController serviceController;
        private readonly IServiceInformation serviceInformation;
        private readonly ICheckAssemblyVersion checkAssemblyVersion;
        private readonly IThread thread;
        private readonly ILog log;

        public ApplicationServer(IServiceController serviceController, IServiceInformation serviceInformation,
            ICheckAssemblyVersion checkAssemblyVersion, IThread thread, ILog log)
        {
            this.serviceController = serviceController;
            this.serviceInformation = serviceInformation;
            this.checkAssemblyVersion = checkAssemblyVersion;
            this.thread = thread;
            this.log = log;
        }

        public string GetApplicationServerFolder()
        {
            var executable = serviceInformation.GetExecutablePath(ServiceName);
            var folder = executable == null ? null : Path.GetDirectoryName(executable);
            return folder != null && Directory.Exists(folder) ? folder : null;
        }

        /// <summary>
        /// Null when the executable is missing or carries no version.
        /// </summary>
        public Version GetInstalledVersion()
        {
            var executable = serviceInformation.GetExecutablePath(ServiceName);
            try
            {
                return executable == null ? null : checkAssemblyVersion.GetAssemblyVersion(executable);
            }
            catch (Exception)
            {
                return null;
            }
        }

        public void Start()
        {
            serviceController.Start(ServiceName);
        }

        /// <summary>
        /// Throws InvalidOperationException when the service cannot be stopped, e.g. when it is not
        /// running.
        /// </summary>
        public void Stop()
        {
            serviceController.Stop(ServiceName);
        }

        public bool IsRunning
        {
            get { return Status == ServiceControllerStatus.Running; }
        }

        public bool IsStarting
        {
            get { return Status == ServiceControllerStatus.StartPending; }
        }

        public bool IsStopped
        {
            get { return Status == ServiceControllerStatus.Stopped; }
        }

        /// <summary>
        /// The server is updated while its service is stopped; it can be put in that state only
        /// when the service is installed.
        /// </summary>
        public bool SetUpdateMode()
        {
            return serviceInformation.Exists(ServiceName);
        }

        /// <summary>
        /// Sends stop up to five times, each time waiting up to 30 seconds (60 × 500 ms) for the
        /// service to stop. Returns at once when the service is stopped or not installed.
        /// </summary>
        public void StopWithRetry()
        {
            for (var tries = 0; tries < 5 && Status != null && !IsStopped; tries++)
            {
                try
                {
                    Stop();
                }
                catch (InvalidOperationException e)
                {
                    log.Trace(new ErrorWhenStoppingService(e), true);
                }
                for (var wait = 0; wait < 60 && !IsStopped; wait++)
                {
                    thread.Sleep(500);
                }
            }
        }

        private ServiceControllerStatus? Status
        {
            get { return serviceInformation.Exists(ServiceName) ? serviceController.GetStatus(ServiceName) : (ServiceControllerStatus?)null; }
        }
    }
}
