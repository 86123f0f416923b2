using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Reflection.Emit;
using Registry = Microsoft.Win32.Registry;
using VALMEBEX.Update.Common;
using VALMEBEX.Update.Utilities;
using Xunit;

namespace VALMEBEX.Update.Tests
{
    /// <summary>
    /// What several test classes set up alike: Mono's event log, the local FTP (user and password)
    /// and HTTP sites of .ci/servers, and the FM server's executable.
    /// </summary>
    internal static class TestEnvironment
    {
        public const string ServiceKey = @"SYSTEM\CurrentControlSet\Services\" + ApplicationServer.ServiceName;
        public static readonly string ServersDir = Environment.GetEnvironmentVariable("FM_SERVERS_DIR") ?? "/tmp/valmebex-servers";
        public static readonly string FtpUri = "ftp://127.0.0.1:" + (Environment.GetEnvironmentVariable("FM_FTP_PORT") ?? "2121") + "/";
        public static readonly string HttpUri = "http://127.0.0.1:" + (Environment.GetEnvironmentVariable("FM_HTTP_PORT") ?? "8021") + "/";
        public static readonly string User = Environment.GetEnvironmentVariable("FM_FTP_USER") ?? "fmupdate";
        public static readonly string Password = Environment.GetEnvironmentVariable("FM_FTP_PASSWORD") ?? "fmupdate-pw";

        /// <summary>
        /// Mono keeps a file-based event log only when told where (../shared/DESIGN.md).
        /// </summary>
        public static void UseEventLog()
        {
            if (Environment.GetEnvironmentVariable("MONO_EVENTLOG_TYPE") == null)
            {
                Environment.SetEnvironmentVariable("MONO_EVENTLOG_TYPE", "local:" + Path.Combine(Path.GetTempPath(), "valmebex-eventlog"));
            }
        }

        /// <summary>
        /// Starts the local sites when they are not running yet, and leaves them running (.ci/run
        /// stops them).
        /// </summary>
        public static void StartServers()
        {
            Shell("bash", Path.Combine(FileLocations.FmUpdateBaseFolder, "..", ".ci", "servers") + " start");
        }

        public static void Shell(string command, string arguments)
        {
            using (var process = Process.Start(new ProcessStartInfo(command, arguments) { UseShellExecute = false }))
            {
                process.WaitForExit();
                Assert.Equal(0, process.ExitCode);
            }
        }

        /// <summary>
        /// The server's executable in the folder, an assembly of that version.
        /// </summary>
        public static string ServerExe(string folder, string version)
        {
            var assembly = AppDomain.CurrentDomain.DefineDynamicAssembly(new AssemblyName("fm-app-server") { Version = new Version(version) }, AssemblyBuilderAccess.Save, folder);
            assembly.DefineDynamicModule("fm-app-server", "fm-app-server.exe");
            assembly.Save("fm-app-server.exe");
            return Path.Combine(folder, "fm-app-server.exe");
        }

        /// <summary>
        /// The server's executable, registered as the FM application server service the way
        /// Windows' service manager records it (Mono's registry; the test deletes ServiceKey).
        /// </summary>
        public static void InstallFmServer(string folder, string version)
        {
            using (var key = Registry.LocalMachine.CreateSubKey(ServiceKey))
            {
                key.SetValue("ImagePath", "\"" + ServerExe(folder, version) + "\" -service");
            }
        }
    }
}
