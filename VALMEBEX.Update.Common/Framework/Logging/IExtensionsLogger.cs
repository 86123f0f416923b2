/*
 * Contract for logging the start, progress and end of a named, versioned unit, each message
 * optional.
 */
namespace VALMEBEX.Update.Common.Framework.Logging
{
    public interface IExtensionsLogger
    {
        string Name { get; set; }

        string Version { get; set; }

        void LogStart(string optionalMessage = null);

        void LogProgress(string optionalMessage = null);

        void LogEnd(string optionalMessage = null);
    }
}
