/*
 * Wraps an ILog so that each start, progress or end call becomes an entry object stamped with the
 * current Name and Version, with a null message turned into an empty string, and is passed to
 * Trace with false.
 */
using System;
namespace VALMEBEX.Update.Common.Framework.Logging
{
    public class ExtensionsLogger : IExtensionsLogger
    {
        private readonly ILog logger;

        public ExtensionsLogger(ILog logger)
        {
            this.logger = logger;
        }

        /// <summary>
        /// Name and Version are read at each log call, so set them first, or entries get null.
        /// </summary>
        public string Name { get; set; }

        public string Version { get; set; }

        public void LogStart(string optionalMessage)
        {
            logger.Trace(new ExtensionsLogStart(Name, Version, optionalMessage ?? string.Empty), false);
        }

        public void LogProgress(string optionalMessage)
        {
            logger.Trace(new ExtensionsLogProgress(Name, Version, optionalMessage ?? string.Empty), false);
        }

        public void LogEnd(string optionalMessage)
        {
            logger.Trace(new ExtensionsLogEnd(Name, Version, optionalMessage ?? string.Empty), false);
        }
    }
}
