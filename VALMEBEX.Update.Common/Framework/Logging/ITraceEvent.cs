using System.Diagnostics;

namespace VALMEBEX.Update.Common.Framework.Logging
{
    public interface ITraceEvent
    {
        EventLogEntryType EntryType { get; }

        /// <summary>
        /// The whole text written to the log: the message body, then its details and additional
        /// data.
        /// </summary>
        string Message { get; }
    }
}
