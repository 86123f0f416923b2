/*
 * Coordinates the two update stages. The meta update runs first, and the main update runs only
 * when that stage reports the main updater as valid. The class also passes through the version
 * lookup for the main updater assembly and the database initialization.
 */
namespace VALMEBEX.Update.Bootstrapper {
    using System;

    using VALMEBEX.Update.Common;
    using VALMEBEX.Update.Common.Framework;
    using VALMEBEX.Update.Common.Framework.I18N;
    using VALMEBEX.Update.Common.Framework.Logging;
    using VALMEBEX.Update.Common.Utilities;

    internal class RunUpdaters : IRunUpdaters {
        private readonly IRunMetaUpdater runMetaUpdater;
        private readonly IRunFmUpdater runFmUpdater;
        private readonly ICheckAssemblyVersion checkAssemblyVersion;
        private readonly ILog log;

        public RunUpdaters(IRunMetaUpdater runMetaUpdater, IRunFmUpdater runFmUpdater,
                           ICheckAssemblyVersion checkAssemblyVersion, ILog log) {
            this.runMetaUpdater = runMetaUpdater;
            this.runFmUpdater = runFmUpdater;
            this.checkAssemblyVersion = checkAssemblyVersion;
            this.log = log;
        }

        private I18NProperties I18N
        {
            get { return I18NProperties.Instance; }
        }

        public void Run(UpdateMode? updateMode = null, params string[] actions) {
            // Only Item1, the validity flag, is checked. A failed meta update (Item2 false) with a
            // valid updater still goes on to run the main update.
            if (RunMetaUpdater().Item1) {
                runFmUpdater.Run(updateMode, actions);
            } else {
                // When the updater is invalid, a localized message is traced instead of thrown, so
                // Run returns normally.
                log.Trace(
                    new MetaUpdateFailed(new Exception(I18N.UiUnableToLoadUpdaterMessage)), false);
            }
        }

        public Tuple<bool, bool> RunMetaUpdater() {
            return runMetaUpdater.Run();
        }

        public Version GetUpdaterVersion() {
            // Reads the version of the assembly stored at the FmUpdateAssembly location.
            return checkAssemblyVersion.GetAssemblyVersion(FileLocations.FmUpdateAssembly);
        }

        public void InitializeFmUpdaterDb() {
            runFmUpdater.InitializeFmUpdaterDb();
        }
    }
}
