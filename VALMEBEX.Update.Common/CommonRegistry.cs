/*
 * Maps the update library's service interfaces to their concrete classes for a StructureMap
 * container, so constructors that ask for an interface, such as CheckForUpdate or
 * DatabaseLocationUtility, get these implementations. The first group is registered as singletons,
 * so one instance is shared by every consumer of that container. The second group uses the default
 * lifecycle instead of one shared instance.
 */
using VALMEBEX.Update.Common.Framework;
using VALMEBEX.Update.Common.Framework.Logging;
using VALMEBEX.Update.Common.Utilities;
using StructureMap.Configuration.DSL;

namespace VALMEBEX.Update.Common
{
    public class CommonRegistry : Registry
    {
        public CommonRegistry()
        {
            ForSingletonOf<IServiceLocator>().Use<StructureMapServiceLocator>();
            ForSingletonOf<IClock>().Use<SystemClock>();
            ForSingletonOf<IRunSqlScripts>().Use<RunSqlScripts>();
            ForSingletonOf<ILog>().Use<Log>();
            ForSingletonOf<ICheckAssemblyVersion>().Use<CheckAssemblyVersion>();
            ForSingletonOf<ICheckForUpdate>().Use<CheckForUpdate>();
            ForSingletonOf<IDirectory>().Use<DirectoryWrapper>();
            // IFile is written with its full namespace so that this mapping binds the Utilities
            // interface that DatabaseLocationUtility and the other helpers depend on.
            ForSingletonOf<VALMEBEX.Update.Common.Utilities.IFile>().Use<FileWrapper>();
            ForSingletonOf<IPath>().Use<PathWrapper>();
            ForSingletonOf<IDirectoryUtility>().Use<DirectoryUtility>();
            ForSingletonOf<IDatabaseLocationUtility>().Use<DatabaseLocationUtility>();
            ForSingletonOf<IConsoleLogger>().Use<ConsoleLogger>();

            // From here on the registrations are not singletons, so consumers do not share one
            // long-lived downloader, client or unzipper.
            For<IFileUtility>().Use<FileUtility>();
            For<IDownloadVerifier>().Use<DownloadVerifier>();
            For<IFolderChecksumHandler>().Use<FolderChecksumHandler>();
            For<IServiceController>().Use<ServiceControllerWrapper>();
            For<IServiceInformation>().Use<ServiceInformation>();
            For<IExeFileUnlocker>().Use<ExeFileUnlocker>();
            For<IFtpClient>().Use<FtpClient>();
            For<IHttpClient>().Use<HttpClient>();
            For<IWebClient>().Use<WebClientWrapper>();
            For<IDownloadClient>().Use<DownloadClient>();
            For<IDownloader>().Use<Downloader>();
            For<IUnzip>().Use<Unzip>();
            For<IThread>().Use<ThreadWrapper>();
        }
    }
}
