using System;
using System.Collections.Generic;
using System.Diagnostics;
using VALMEBEX.Update.Common.Utilities;

namespace VALMEBEX.Update.Common.Framework.Logging
{
    /// <summary>
    /// Writes to the Windows application event log under its own source, which is created on
    /// first use. Registered as a singleton, so the texts already written are shared by the whole
    /// run. A failure to write goes to the debug log instead, so logging never ends a run.
    /// </summary>
    public class Log : ILog
    {
        public const string EventSource = "VALMEBEX Update";

        public const string EventLogName = "Application";

        private readonly HashSet<string> written = new HashSet<string>();

        public void Trace(ITraceEvent traceEvent, bool suppressDuplicates = false)
        {
            Write(traceEvent.Message, traceEvent.EntryType, suppressDuplicates);
        }

        public void TraceException(ITraceEvent traceEvent)
        {
            Write(traceEvent.Message, EventLogEntryType.Error, false);
        }

        public void TraceException(FmException exception)
        {
            Write(exception.ToString(), EventLogEntryType.Error, false);
        }

        public void Verbose(string message)
        {
            Write(message, EventLogEntryType.Information, false);
        }

        private void Write(string message, EventLogEntryType entryType, bool suppressDuplicates)
        {
            lock (written)
            {
                if (!written.Add(message) && suppressDuplicates)
                {
                    return;
                }
            }

            try
            {
                if (!EventLog.SourceExists(EventSource))
                {
                    EventLog.CreateEventSource(EventSource, EventLogName);
                }
                EventLog.WriteEntry(EventSource, message, entryType);
            }
            catch (Exception e)
            {
                DebugLogger.Log(message);
                DebugLogger.Log("Unable to write to the event log: " + e.Message);
            }
        }
    }
}
