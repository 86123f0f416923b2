/*
 * Facade contract over the meta update, the main update, the updater assembly version and database
 * initialization.
 */
namespace VALMEBEX.Update.Bootstrapper {
    using System;

    using VALMEBEX.Update.Common.Framework;

    public interface IRunUpdaters {
        void Run(UpdateMode? updateMode = null, params string[] actions);

        Tuple<bool, bool> RunMetaUpdater();

        Version GetUpdaterVersion();

        void InitializeFmUpdaterDb();
    }
}
