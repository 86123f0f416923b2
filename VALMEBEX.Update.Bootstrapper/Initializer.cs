/*
 * Configures the global StructureMap ObjectFactory with the common and bootstrapper registries,
 * then resolves the service locator from it.
 */
namespace VALMEBEX.Update.Bootstrapper {
    using VALMEBEX.Update.Common;
    using VALMEBEX.Update.Common.Framework;

    using StructureMap;

    public class Initializer {
        public static IServiceLocator Initialize() {
            // Both registries are added here before the lookup below, which resolves from this
            // configuration.
            ObjectFactory.Initialize(
                x => {
                         x.AddRegistry<CommonRegistry>();
                         x.AddRegistry<BootstrapperRegistry>();
                     }
                );

            return ObjectFactory.GetInstance<IServiceLocator>();
        }
    }
}
