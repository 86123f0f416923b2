// Stand-in host for the FM updater's install on a machine without Windows' service manager and
// SQL Server: it does what the console program and the configuration program do as hosts and no
// more. It loads both plug-ins as the configuration program does (RunMetaUpdater, then
// InitializeFmUpdaterDb), puts the stand-ins for the FM application server service
// (stubs/ServiceManager) and the FM database (stubs/FmDatabase) into the container, then runs the
// console program's job with the same switches. Like a user at the progress dialog, it cancels the
// wait for a server whose migration failed, which the updater then rolls back.
//   VALMEBEX.Update.StubHost.exe /SERVER:<server folder>/fm-app-server.exe /DATABASE:<file> [/NOBOOT] [/D|/I] [/F] [/L]
// /NOBOOT: the service fails to migrate and never boots any executable but the one it started with.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using StructureMap;
using VALMEBEX.Update.Bootstrapper;
using VALMEBEX.Update.Common;
using VALMEBEX.Update.Common.Framework;
using VALMEBEX.Update.Common.Utilities;
using VALMEBEX.Update.Repositories;
using VALMEBEX.Update.Utilities;

namespace VALMEBEX.Update.Stubs
{
    internal class Program
    {
        private static void Main(string[] args)
        {
            // The FM updater's types come from its plug-in folder, as the plug-in loads them.
            AppDomain.CurrentDomain.AssemblyResolve += (s, e) =>
            {
                var file = Path.Combine(FileLocations.FmUpdateFolder, new AssemblyName(e.Name).Name + ".dll");
                return File.Exists(file) ? Assembly.LoadFrom(file) : null;
            };
            Run(args.Select(x => x.ToUpperInvariant()).ToList(), args);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void Run(List<string> upperArgs, string[] args)
        {
            var server = args.First(x => x.ToUpperInvariant().StartsWith("/SERVER:")).Substring(8);
            var database = args.First(x => x.ToUpperInvariant().StartsWith("/DATABASE:")).Substring(10);

            IServiceLocator serviceLocator = Bootstrapper.Initializer.Initialize();
            var runUpdaters = serviceLocator.Get<IRunUpdaters>();
            runUpdaters.RunMetaUpdater();
            runUpdaters.InitializeFmUpdaterDb();

            var serviceManager = new ServiceManager(ApplicationServer.ServiceName, server, database, !upperArgs.Contains("/NOBOOT"));
            ObjectFactory.Configure(x =>
            {
                x.For<IServiceController>().Use(serviceManager);
                x.For<IServiceInformation>().Use(serviceManager);
                x.For<IFmServerRepository>().Use(c => new FmDatabase(database, c.GetInstance<IUpdaterSystemConfigurationRepository>()));
                // The same classes, registered again so that the server's and the listener's one
                // instance is built over the stand-ins and the host can cancel its wait.
                x.For<IApplicationServer>().Singleton().Use<ApplicationServer>();
                x.For<IEventLogListener>().Singleton().Use<EventLogListener>();
            });
            var eventLogListener = serviceLocator.Get<IEventLogListener>();
            eventLogListener.OnCanCancelChange += (s, e) => eventLogListener.Cancel();

            // The console program's switches, as it reads them.
            var options = new List<string>();
            if (upperArgs.Contains("/FIRSTRUN") || upperArgs.Contains("/F"))
            {
                options.Add("/F");
            }
            if (upperArgs.Contains("/LASTRUN") || upperArgs.Contains("/L"))
            {
                options.Add("/L");
            }
            UpdateMode? updateMode = null;
            if (upperArgs.Contains("/INSTALL") || upperArgs.Contains("/I"))
            {
                updateMode = UpdateMode.DownloadAndInstall;
            }
            else if (upperArgs.Contains("/DOWNLOAD") || upperArgs.Contains("/D"))
            {
                updateMode = UpdateMode.DownloadOnly;
            }
            runUpdaters.Run(updateMode, options.Any() ? options.ToArray() : null);
        }
    }
}
