/*
 * Adds UI registrations to StructureMap, runs the common initializer, and returns the resolved
 * service locator.
 */
namespace VALMEBEX.Update.UI
{
	using StructureMap;

	using VALMEBEX.Update.Common.Framework;

	public class Intitializer
	{
		public static IServiceLocator Initialize()
		{
			ObjectFactory.Configure(x => x.AddRegistry<UiRegistry>());
			Initializer.Initialize();
			return ObjectFactory.GetInstance<IServiceLocator>();
		}
	}
}
