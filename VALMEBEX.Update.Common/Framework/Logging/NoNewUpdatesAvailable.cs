/*
 * An informational trace event saying nothing newer than the given current version is available,
 * with the version filling {0}.
 */
using System.Diagnostics;

namespace VALMEBEX.Update.Common.Framework.Logging
{
    public class NoNewUpdatesAvailable : TraceEventBase
    {
        public NoNewUpdatesAvailable(string currentVersion)
        {
            // Overrides the base constructor's Error default, so this outcome is not logged as a
            // failure.
            EntryType = EventLogEntryType.Information;
            MessageBodyParams = new object[] { currentVersion };
        }

        protected override string Text
        {
            get { return "No newer update than the current version {0} is available"; }
        }
    }
}
