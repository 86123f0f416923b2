/*
 * Contract for loading the update orchestrator and running it with a mode and actions.
 */
namespace VALMEBEX.Update.Bootstrapper {
    using VALMEBEX.Update.Common.Framework;

    public interface IRunFmUpdater {
        void Run(UpdateMode? updateMode = null, params string[] actions);

        void InitializeFmUpdaterDb();
    }
}
