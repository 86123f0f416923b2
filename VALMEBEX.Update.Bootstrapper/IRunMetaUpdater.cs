/*
 * Contract for the meta update step, which reports two flags as a pair.
 */
namespace VALMEBEX.Update.Bootstrapper {
    using System;

    public interface IRunMetaUpdater {
        Tuple<bool, bool> Run();
    }
}
