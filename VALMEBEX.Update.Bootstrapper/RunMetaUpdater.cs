/*
 * Refreshes the meta updater folder from the latest copy found, then loads the meta update
 * orchestrator from that folder by MEF composition and runs it. Run calls LoadMetaUpdater first,
 * which does the folder work and composition only while the import is still null. Run then reports
 * whether the main updater is valid and whether the meta update succeeded. Failures while
 * refreshing the folder or while updating are only logged. Composition failures are logged and
 * rethrown.
 */
namespace VALMEBEX.Update.Bootstrapper {
    using System;
    using System.ComponentModel.Composition;
    using System.ComponentModel.Composition.Hosting;
    using System.IO;

    using VALMEBEX.Update.Common;
    using VALMEBEX.Update.Common.DataObjects;
    using VALMEBEX.Update.Common.Framework.Logging;
    using VALMEBEX.Update.Common.Meta;
    using VALMEBEX.Update.Common.Utilities;

    internal class RunMetaUpdater : IRunMetaUpdater {
        /// <summary>
        /// Filled by ComposeParts from the folder's exports, and null until LoadMetaUpdater
        /// composes successfully.
        /// </summary>
        [Import(typeof (IMetaUpdateOrchestrator))] private IMetaUpdateOrchestrator metaUpdateOrchestrator;
        private readonly ILog log;
        private readonly IDirectoryUtility directoryUtility;
        private readonly IPath path;

        public RunMetaUpdater(ILog log, IDirectoryUtility directoryUtility, IPath path) {
            this.log = log;
            this.directoryUtility = directoryUtility;
            this.path = path;
        }

        private void LoadMetaUpdater() {
            if (metaUpdateOrchestrator != null) {
                return;
            }

            string updateDirectory = path.Combine(FileLocations.FmUpdateBaseFolder, "VALMEBEX.Update.Meta");

            // loading the assembly will cause it to self-register via the exports
            DirectoryVersionInfo latestDirectoryVersionInfo = null;
            try {
                // A null result means no latest directory was found for this name, which the
                // checks below handle.
                latestDirectoryVersionInfo = directoryUtility.GetLatestDirectory(FileLocations.FmUpdateBaseFolder, "VALMEBEX.Update.Meta");
                if (string.IsNullOrWhiteSpace(updateDirectory) && latestDirectoryVersionInfo == null) {
                    throw new DirectoryNotFoundException(string.Format("Neither a production nor update directory for the meta updater was found [{0}]",
                                                                       updateDirectory));
                }

                // When a latest copy exists, the meta folder is truncated, refilled from that
                // copy's directory, and then all update directories for this name under the base
                // folder are removed.
                if (latestDirectoryVersionInfo != null) {
                    directoryUtility.TruncateDirectory(updateDirectory, "Database.sdf");
                    directoryUtility.CopyFiles(latestDirectoryVersionInfo.Directory, updateDirectory);
                    directoryUtility.DeleteAllUpdateDirectories(FileLocations.FmUpdateBaseFolder, "VALMEBEX.Update.Meta");
                }
            } catch (Exception ex) {
                // Any failure in the refresh is logged and swallowed, so composition below still
                // runs against whatever the folder now holds.
                log.TraceException(new MetaUpdateFailed(ex));
            }

            try {
                // The catalog always reads the fixed meta folder path, never the latest copy's own
                // directory.
                var catalog = new DirectoryCatalog(updateDirectory);
                var container = new CompositionContainer(catalog);
                container.ComposeParts(this);
            } catch (DirectoryNotFoundException ex) {
                log.TraceException(
                    new CatalogDirectoryNotFound(typeof (IMetaUpdateOrchestrator).Name, updateDirectory, ex));
                // A missing folder or a failed composition is logged and rethrown, so Run stops
                // before using the orchestrator.
                throw;
            } catch (CompositionException ex) {
                log.TraceException(new CompositionFailure(this.GetType().Name, updateDirectory, ex));
                throw;
            }
        }

        public Tuple<bool, bool> Run() {
            LoadMetaUpdater();
            // Stays false when Update throws, because that exception is logged rather than
            // rethrown.
            var updateRetval = false;
            try {
                updateRetval = metaUpdateOrchestrator.Update();
            } catch (Exception ex) {
                log.TraceException(new MetaUpdateFailed(ex));
            }

            // Item1 is the validity of the main updater as reported by the orchestrator, and Item2
            // is the meta update result. For example, a throwing Update with a valid updater gives
            // (true, false).
            return new Tuple<bool, bool>(metaUpdateOrchestrator.IsFmUpdaterValid(), updateRetval);
        }
    }
}
