namespace VALMEBEX.Update.Meta
{
    using Common;
    using Common.Framework;
    using StructureMap;

    /// <summary>
    /// Adds the meta updater's registrations to the shared container and returns the service
    /// locator resolved from it.
    /// </summary>
    public class Initializer
    {
        public static IServiceLocator Initialize()
        {
            ObjectFactory.Configure(x =>
            {
                x.AddRegistry<CommonRegistry>();
                x.AddRegistry<MetaUpdateRegistry>();
            });
            return ObjectFactory.GetInstance<IServiceLocator>();
        }
    }
}
