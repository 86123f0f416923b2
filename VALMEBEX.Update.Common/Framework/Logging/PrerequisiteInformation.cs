/*
 * An informational trace event that puts "Prerequisite: " before the given message; it sets
 * EntryType itself to replace the base's Error default.
 */
using System.Diagnostics;

namespace VALMEBEX.Update.Common.Framework.Logging
{
    public class PrerequisiteInformation : TraceEventBase
    {
        public PrerequisiteInformation(string message)
        {
            EntryType = EventLogEntryType.Information;
            MessageBodyParams = new object[] { message };
        }

        protected override string Text
        {
            get { return "Prerequisite: {0}"; }
        }
    }
}
