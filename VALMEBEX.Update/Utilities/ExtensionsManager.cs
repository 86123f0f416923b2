/*
 * Manages extension folders under the configured download folder. It lists the subfolders and
 * keeps those whose checksum verifies. Any folder that fails is deleted from disk and logged.
 * Deleting chosen extensions, registering them in the database and mapping a name and version are
 * handed to the directory and repository services.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using VALMEBEX.Update.Common.DataObjects;
using VALMEBEX.Update.Common.Framework.Logging;
using VALMEBEX.Update.Common.Utilities;
using VALMEBEX.Update.Repositories;
using VALMEBEX.Update.Common.Framework.I18N;

namespace VALMEBEX.Update.Utilities
{
    public class ExtensionsManager : IExtensionsManager
    {
        private readonly IUpdaterSystemConfigurationRepository systemConfiguration;
        private readonly IDirectory directory;
        private readonly IFolderChecksumHandler folderChecksumHandler;
        private readonly ILog log;
        private readonly IExtensionsRepository extensionsRepository;

        private static I18NProperties I18N
        {
            get { return I18NProperties.Instance; }
        }

        public ExtensionsManager(IUpdaterSystemConfigurationRepository systemConfiguration, IDirectory directory,
            IFolderChecksumHandler folderChecksumHandler, ILog log, IExtensionsRepository extensionsRepository)
        {
            this.systemConfiguration = systemConfiguration;
            this.directory = directory;
            this.folderChecksumHandler = folderChecksumHandler;
            this.log = log;
            this.extensionsRepository = extensionsRepository;
        }

        public IList<ExtensionFileInfo> GetLocalExtensions()
        {
            // The configuration is read again on every call.
            var localDownloadFolder = systemConfiguration.Read().ExtensionConfiguration.DownloadFolder;
            var localExtensionList = new List<ExtensionFileInfo>();
            try
            {
                // Each subdirectory becomes one ExtensionFileInfo with only LocalPath set. A
                // missing download folder leaves the list empty.
                localExtensionList =
                    directory.GetDirectories(localDownloadFolder)
                        .Select(localPath => new ExtensionFileInfo {LocalPath = localPath})
                        .ToList();
            }
            catch (DirectoryNotFoundException)
            {
                //Will be created when the repository downloads new extensions.
            }
            var validLocalExtensions = new List<ExtensionFileInfo>();
            localExtensionList.ForEach(x =>
            {
                // Calling this has a side effect: each folder that fails verification is deleted
                // recursively and left out of the result.
                if (folderChecksumHandler.VerifyChecksum(x.LocalPath))
                {
                    validLocalExtensions.Add(x);
                }
                else
                {
                    //Remove extension if checksum is corrupt
                    directory.Delete(x.LocalPath, true);
                    log.Verbose(I18N.LogExtensionDeleted(x.Name));
                }
            });
            return validLocalExtensions;
        }

        /// <summary>
        /// Each listed folder is deleted recursively. Nothing is checked or logged first.
        /// </summary>
        public void DeleteExtensions(List<ExtensionFileInfo> deleteExtensions)
        {
            //Remove extension
            deleteExtensions.ForEach(x => directory.Delete(x.LocalPath, true));
        }

        public void RegisterExtensionInDb(ExtensionFileInfo extension)
        {
            // Registration is passed straight to the repository.
            extensionsRepository.RegisterExtension(extension);
        }

        public IExtensionInfo MapExtension(string extensionName, string version)
        {
            // Maps an extension name and version through the repository and returns its result
            // unchanged.
            return extensionsRepository.MapExtension(extensionName, version);
        }
    }
}
