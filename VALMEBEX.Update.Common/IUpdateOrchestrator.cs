using VALMEBEX.Update.Common.Framework;

namespace VALMEBEX.Update.Common
{
    /// <summary>
    /// The updater plug-in's entry point, exported through MEF and loaded by the bootstrapper.
    /// </summary>
    public interface IUpdateOrchestrator
    {
        /// <summary>
        /// Runs one update. With no mode the stored update mode is used; actions may be null.
        /// </summary>
        void Update(UpdateMode? updateMode, params string[] actions);
    }
}
