/*
 * Exposes the advanced update settings and saves them together. The main download configuration,
 * the extensions configuration and the database backup timeout come from one system configuration
 * repository, while the meta download configuration comes from a separate meta repository. Each
 * getter goes back to its repository on every call instead of holding state in this class.
 */
using VALMEBEX.Update.Common.DataObjects;
using VALMEBEX.Update.Common.Framework.Models;
using VALMEBEX.Update.Meta.MetaRepositories;
using VALMEBEX.Update.Repositories;

namespace VALMEBEX.Update.Models
{
    public class AdvancedSettingsModel : IAdvancedSettingsModel
    {
        private readonly IUpdaterSystemConfigurationRepository systemConfigurationRepository;
        private readonly IMetaUpdaterSystemConfigurationRepository metaUpdaterSystemConfigurationRepository;

        public AdvancedSettingsModel(IUpdaterSystemConfigurationRepository systemConfigurationRepository, IMetaUpdaterSystemConfigurationRepository metaUpdaterSystemConfigurationRepository)
        {
            this.systemConfigurationRepository = systemConfigurationRepository;
            this.metaUpdaterSystemConfigurationRepository = metaUpdaterSystemConfigurationRepository;
        }

        public IDownloadConfiguration GetFmConfig()
        {
            return systemConfigurationRepository.Read().UpdateConfiguration;
        }

        /// <summary>
        /// Writes the four settings one after another in this order. A call that throws stops the
        /// ones after it, so earlier writes stay saved and later ones are not made.
        /// </summary>
        public void Save(IDownloadConfiguration configuration, DownloadConfiguration metaConfig, DownloadConfiguration extensionsConfig, int backupTimeout)
        {
            systemConfigurationRepository.Save(configuration);
            systemConfigurationRepository.SaveExtensionConfig(extensionsConfig);
            systemConfigurationRepository.SaveDatabaseBackupTimeout(backupTimeout);
            metaUpdaterSystemConfigurationRepository.Save(metaConfig);
        }

        public IDownloadConfiguration GetExtensionsConfig()
        {
            return systemConfigurationRepository.Read().ExtensionConfiguration;
        }

        public int GetDatabaseBackupTimeout()
        {
            return systemConfigurationRepository.Read().BackupTimeout;
        }

        public IDownloadConfiguration GetMetaConfig()
        {
            return metaUpdaterSystemConfigurationRepository.GetDownloadConfiguration();
        }
    }
}
