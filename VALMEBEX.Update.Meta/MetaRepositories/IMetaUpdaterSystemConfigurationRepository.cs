/*
 * Extends the system configuration repository so it can also save a download configuration.
 */
namespace VALMEBEX.Update.Meta.MetaRepositories
{
    using Common.DataObjects;
    using Common.Repositories;

    public interface IMetaUpdaterSystemConfigurationRepository : ISystemConfigurationRepository
    {
        void Save(IDownloadConfiguration config);
    }
}
