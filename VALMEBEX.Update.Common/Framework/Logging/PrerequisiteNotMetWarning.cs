/*
 * The warning-level form of PrerequisiteNotMet, for an unmet prerequisite that should not count as
 * an error; the message fills {0}.
 */
using System.Diagnostics;

namespace VALMEBEX.Update.Common.Framework.Logging
{
    public class PrerequisiteNotMetWarning : TraceEventBase
    {
        public PrerequisiteNotMetWarning(string message)
        {
            EntryType = EventLogEntryType.Warning;
            MessageBodyParams = new object[] { message };
        }

        protected override string Text
        {
            get { return "Prerequisite warning: {0}"; }
        }
    }
}
