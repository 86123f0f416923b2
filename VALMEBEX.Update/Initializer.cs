using VALMEBEX.Update.Common;
using VALMEBEX.Update.Common.Framework;
using StructureMap;

namespace VALMEBEX.Update
{
  /// <summary>
  /// Builds the container once at startup and returns the service locator used to resolve
  /// everything else.
  /// </summary>
  public class Initializer
  {
    public static IServiceLocator Initialize()
    {
      // Registers this assembly's registry and the common registry; later
      // registrations for the same type override earlier defaults in StructureMap.
      ObjectFactory.Configure(x =>
      {
        x.AddRegistry<FmUpdateRegistry>();
        x.AddRegistry<CommonRegistry>();
      });
      return ObjectFactory.GetInstance<IServiceLocator>();
    }
  }
}
