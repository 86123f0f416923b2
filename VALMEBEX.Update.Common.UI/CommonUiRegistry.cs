/*
 * Registers the shared UI services with StructureMap as singletons, so every resolver of an
 * interface, including DispatcherHelper's job counter, gets the same object.
 */
using VALMEBEX.Update.Common.UI.Framework;
using StructureMap.Configuration.DSL;

namespace VALMEBEX.Update.Common.UI
{
	public class CommonUiRegistry : Registry
	{
		public CommonUiRegistry()
		{
			ForSingletonOf<IUnhandledExceptionManager>().Use<UnhandledExceptionManager>();
			ForSingletonOf<IViewNavigator>().Use<ViewNavigator>();
			ForSingletonOf<IViewModelBinder>().Use<ViewModelBinder>();
			ForSingletonOf<IBackgroundWorkStatistics>().Use<BackgroundWorkStatistics>();
		}
	}
}
