/*
 * Starts the app server through the given callback and waits for boot to finish, with an optional
 * time limit and progress display; it can be cancelled through ICanCancel.
 */
using System;
using VALMEBEX.Update.Common.Framework;

namespace VALMEBEX.Update.Utilities
{
    public interface IEventLogListener : ICanCancel
    {
        bool StartAndWaitForFmAppServerToCompleteBootUp(Action startAppServer, int? maxWaitSeconds = null, bool showProgress = true);
    }
}
