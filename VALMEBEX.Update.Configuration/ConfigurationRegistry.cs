/*
 * Registers MainViewProvider as the one shared IMainViewProvider instance in the container.
 */
using StructureMap.Configuration.DSL;
using VALMEBEX.Update.Common.UI.Framework;

namespace VALMEBEX.Update.Configuration
{
    public class ConfigurationRegistry : Registry
    {
        public ConfigurationRegistry()
        {
            ForSingletonOf<IMainViewProvider>().Use<MainViewProvider>();
        }
    }
}
