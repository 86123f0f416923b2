/*
 * Maps UI interfaces to their implementations for the StructureMap container. Only the view and
 * model provider is a singleton, while the other four use the container's default lifecycle.
 */
namespace VALMEBEX.Update.UI
{
    using StructureMap.Configuration.DSL;

    using VALMEBEX.Update.Common.UI.Framework;
    using VALMEBEX.Update.Models;
    using VALMEBEX.Update.UI.Framework;
    using VALMEBEX.Update.UI.Presenters;
    using Common.Framework.Models;

    public class UiRegistry : Registry
    {
        public UiRegistry()
        {
            this.ForSingletonOf<IViewAndModelProvider>().Use<ViewAndModelProvider>();
            this.For<IMessageBoxPresenter>().Use<MessageBoxPresenter>();
            this.For<IProgressPresenter>().Use<ProgressPresenter>();
            this.For<IDatabaseDiskSpaceHandler>().Use<DatabaseDiskSpaceHandler>();
            this.For<IHistoryModel>().Use<HistoryModel>();
        }

    }
}
