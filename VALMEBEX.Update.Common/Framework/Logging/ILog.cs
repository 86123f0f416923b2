namespace VALMEBEX.Update.Common.Framework.Logging
{
    public interface ILog
    {
        /// <summary>
        /// With suppressDuplicates set, an event whose text was already written by this log is
        /// dropped.
        /// </summary>
        void Trace(ITraceEvent traceEvent, bool suppressDuplicates = false);

        /// <summary>
        /// Writes the event as an error, whatever its own entry type.
        /// </summary>
        void TraceException(ITraceEvent traceEvent);

        void TraceException(FmException exception);

        void Verbose(string message);
    }
}
