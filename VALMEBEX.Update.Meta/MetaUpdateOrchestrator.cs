namespace VALMEBEX.Update.Meta
{
    using System;
    using System.ComponentModel.Composition;
    using System.ComponentModel.Composition.Hosting;
    using System.Linq;
    using Common;
    using Common.Framework;
    using Common.Framework.SchemaMigration;
    using Common.Meta;
    using MetaRepositories.Impl;

    /// <summary>
    /// The meta updater plug-in's MEF export. Loading it sets up the container and brings the meta
    /// updater's database up to date; Update resolves the meta updater when it runs.
    /// </summary>
    [Export(typeof(IMetaUpdateOrchestrator))]
    public class MetaUpdateOrchestrator : IMetaUpdateOrchestrator
    {
        private readonly IServiceLocator serviceLocator;

        public MetaUpdateOrchestrator()
        {
            serviceLocator = Initializer.Initialize();
            serviceLocator.Get<DatabaseSchemaMigrator<FmUpdateMetaDataContext>>().Migrate();
        }

        public bool Update()
        {
            return serviceLocator.Get<IMetaUpdater>().Update();
        }

        /// <summary>
        /// True when the updater plug-in's folder holds a loadable export of IUpdateOrchestrator,
        /// as the bootstrapper loads it.
        /// </summary>
        public bool IsFmUpdaterValid()
        {
            var contractName = AttributedModelServices.GetContractName(typeof(IUpdateOrchestrator));
            try
            {
                using (var catalog = new DirectoryCatalog(FileLocations.FmUpdateFolder))
                {
                    return catalog.Parts.Any(part => part.ExportDefinitions.Any(export => export.ContractName == contractName));
                }
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
