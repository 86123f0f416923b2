/*
 * Controls the application server: folder and installed-version lookups, start and stop, a
 * retrying stop, three state flags, and a boolean SetUpdateMode.
 */
using System;

namespace VALMEBEX.Update.Utilities
{
    public interface IApplicationServer
    {
        string GetApplicationServerFolder();
        Version GetInstalledVersion();

        void Start();
        void Stop();

        bool IsRunning { get; }
        bool IsStarting { get; }
        bool IsStopped { get; }
        bool SetUpdateMode();
        void StopWithRetry();
    }
}
