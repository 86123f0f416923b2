/*
 * Loads the update orchestrator by MEF composition from the VALMEBEX.Update subfolder of the
 * update base folder and forwards update requests to it. Both public methods load first, and
 * loading is skipped once the import field is set. InitializeFmUpdaterDb does nothing beyond that
 * load, so its only effect is whatever composing the orchestrator triggers. Composition errors are
 * logged and rethrown to the caller.
 */
namespace VALMEBEX.Update.Bootstrapper {
    using System.ComponentModel.Composition;
    using System.ComponentModel.Composition.Hosting;
    using System.IO;

    using VALMEBEX.Update.Common;
    using VALMEBEX.Update.Common.Framework;
    using VALMEBEX.Update.Common.Framework.Logging;
    using VALMEBEX.Update.Common.Utilities;

    internal class RunFmUpdater : IRunFmUpdater {
        /// <summary>
        /// Set by ComposeParts in LoadUpdater from the exports found in the catalog directory, and
        /// null until then.
        /// </summary>
        [Import(typeof (IUpdateOrchestrator))] private IUpdateOrchestrator updateOrchestrator;
        private readonly ILog log;
        private readonly IPath path;

        public RunFmUpdater(ILog log, IPath path) {
            this.log = log;
            this.path = path;
        }

        private void LoadUpdater() {
            // Prevents a second catalog and container from being built once the orchestrator is
            // set.
            if (updateOrchestrator != null) {
                return;
            }

            // loading the assembly will cause it to self-register via the exports
            string updateDirectory = path.Combine(FileLocations.FmUpdateBaseFolder, "VALMEBEX.Update");

            try {
                var catalog = new DirectoryCatalog(updateDirectory);
                var container = new CompositionContainer(catalog);
                container.ComposeParts(this);
            } catch (DirectoryNotFoundException ex) {
                log.TraceException(
                    new CatalogDirectoryNotFound(typeof (IUpdateOrchestrator).Name, updateDirectory, ex));
                // The missing folder is logged and the original exception is then rethrown, so Run
                // never reaches the orchestrator call.
                throw;
            } catch (CompositionException ex) {
                log.TraceException(new CompositionFailure(this.GetType().Name, updateDirectory, ex));
                throw;
            }
        }

        public void Run(UpdateMode? updateMode = null, params string[] actions) {
            LoadUpdater();
            updateOrchestrator.Update(updateMode, actions);
        }

        public void InitializeFmUpdaterDb() {
            LoadUpdater();
        }
    }
}
