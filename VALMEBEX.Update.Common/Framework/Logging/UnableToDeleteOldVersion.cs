/*
 * Builds a trace event naming a directory that could not be deleted.
 */
using System.IO;

namespace VALMEBEX.Update.Common.Framework.Logging
{
    public class UnableToDeleteOldVersion : TraceEventBase
    {
        public UnableToDeleteOldVersion(string directory,IOException e)
        {
            MessageBodyParams = new[] { directory };
            // ToString keeps the exception type, message and stack trace.
            AdditionalDataParams = new[] { e.ToString() };
        }
    }
}
