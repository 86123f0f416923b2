/*
 * Writes start, progress and end trace events, each tagged with the current Name and Version
 * properties. A null message is sent as an empty string.
 */
using VALMEBEX.Update.Common.Framework.Logging;
using VALMEBEX.Update.Extensions;

namespace VALMEBEX.Update.Utilities
{
    public class ExtensionsLogger : IExtensionsLogger
    {
        private readonly ILog logger;

        public ExtensionsLogger(ILog logger)
        {
            this.logger = logger;
        }

        /// <summary>
        /// Name and Version are read on every log call, so the caller sets them before logging.
        /// </summary>
        public string Name { get; set; }
        public string Version { get; set; }

        public void LogStart(string optionalMessage)
        {
            logger.Trace(new ExtensionsLogStart(Name, Version, optionalMessage ?? string.Empty));
        }

        public void LogProgress(string optionalMessage)
        {
            logger.Trace(new ExtensionsLogProgress(Name, Version, optionalMessage ?? string.Empty));
        }

        public void LogEnd(string optionalMessage)
        {
            logger.Trace(new ExtensionsLogEnd(Name, Version, optionalMessage ?? string.Empty));
        }
    }
}
