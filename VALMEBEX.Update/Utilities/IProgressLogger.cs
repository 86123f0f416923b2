/*
 * Follows the progress log repository's calls, but LogProgress, LogError, LogWarning and EndUpdate
 * take no log id, while StartUpdate and StartExtensions still return a Guid.
 */
using System;
using VALMEBEX.Update.Common.DataObjects;

namespace VALMEBEX.Update.Utilities
{
    public interface IProgressLogger
    {
        Guid StartUpdate(Version version, string text, bool isManual, UpdaterAction updaterAction);
        void LogProgress(string progressText);
        void LogError(string error);
        void LogWarning(string warning);
        void EndUpdate(string text, bool success);
        Guid StartExtensions(string text, bool isManual);
    }
}
