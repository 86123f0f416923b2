// Stand-in for the Windows service manager with the FM application server service
// ("eResept Forskrivningsmodul Server"), which cannot run here: it answers at IServiceController and
// IServiceInformation for that one service, keeps its state and its executable (the server folder),
// and on start writes what the FM server writes to the Application event log (Mono's local event
// log): 20140/20141 around migrating the FM database to the executable's version (the version is
// kept in the FM database stand-in's file), then the boot-up event 20180. Told not to boot, it
// fails the migration (20142) of any executable other than the one installed when it was made.
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.ServiceProcess;
using VALMEBEX.Update.Common.Utilities;

namespace VALMEBEX.Update.Stubs
{
    public class ServiceManager : IServiceController, IServiceInformation
    {
        private const string EventSource = "eResept Forskrivningsmodul Server";

        private readonly string serviceName;
        private readonly string executablePath;
        private readonly string databaseFile;
        private readonly bool bootsUpdatedServer;
        private readonly string installedVersion;
        private ServiceControllerStatus status = ServiceControllerStatus.Running;

        /// <summary>
        /// The service is installed and running, its database migrated to its version.
        /// </summary>
        public ServiceManager(string serviceName, string executablePath, string databaseFile, bool bootsUpdatedServer)
        {
            this.serviceName = serviceName;
            this.executablePath = Path.GetFullPath(executablePath);
            this.databaseFile = databaseFile;
            this.bootsUpdatedServer = bootsUpdatedServer;
            installedVersion = ExecutableVersion();
            if (!EventLog.SourceExists(EventSource))
            {
                EventLog.CreateEventSource(EventSource, "Application");
            }
            File.WriteAllText(databaseFile, installedVersion);
        }

        public bool Exists(string name)
        {
            return name == serviceName;
        }

        public string GetExecutablePath(string name)
        {
            return Exists(name) ? executablePath : null;
        }

        public ServiceControllerStatus GetStatus(string name)
        {
            CheckExists(name);
            return status;
        }

        public void Start(string name)
        {
            CheckExists(name);
            if (status != ServiceControllerStatus.Stopped)
            {
                throw new InvalidOperationException("Service " + name + " is not stopped");
            }
            status = ServiceControllerStatus.Running;
            var version = ExecutableVersion();
            var boots = bootsUpdatedServer || version == installedVersion;
            if (File.ReadAllText(databaseFile) != version)
            {
                Write(20140, "Database migration started");
                File.WriteAllText(databaseFile, version);
                Write(boots ? 20141 : 20142, boots ? "Database migration completed" : "Database migration failed");
            }
            if (boots)
            {
                Write(20180, "fm-app-server.exe started");
            }
        }

        public void Stop(string name)
        {
            CheckExists(name);
            if (status == ServiceControllerStatus.Stopped)
            {
                throw new InvalidOperationException("Service " + name + " is not running");
            }
            status = ServiceControllerStatus.Stopped;
        }

        private void CheckExists(string name)
        {
            if (!Exists(name))
            {
                throw new InvalidOperationException("Service " + name + " was not found on computer '.'");
            }
        }

        private string ExecutableVersion()
        {
            return AssemblyName.GetAssemblyName(executablePath).Version.ToString();
        }

        private static void Write(int eventId, string message)
        {
            EventLog.WriteEntry(EventSource, message, EventLogEntryType.Information, eventId);
        }
    }
}
