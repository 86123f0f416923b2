/*
 * Maps each of the three bootstrapper runner interfaces to its concrete class for the StructureMap
 * container.
 */
namespace VALMEBEX.Update.Bootstrapper {
    using StructureMap.Configuration.DSL;

    public class BootstrapperRegistry : Registry {
        public BootstrapperRegistry() {
            For<IRunUpdaters>().Use<RunUpdaters>();
            For<IRunMetaUpdater>().Use<RunMetaUpdater>();
            For<IRunFmUpdater>().Use<RunFmUpdater>();
        }
    }
}
