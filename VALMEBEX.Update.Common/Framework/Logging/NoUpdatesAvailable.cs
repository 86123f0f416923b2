/*
 * A trace event, raised as a warning, for when no updates could be listed at all; the current
 * version fills the {0} placeholder.
 */
using System.Diagnostics;

namespace VALMEBEX.Update.Common.Framework.Logging
{
    public class NoUpdatesAvailable : TraceEventBase
    {
        public NoUpdatesAvailable(string currentVersion)
        {
            // Replaces the Error default that the base constructor sets before this line runs.
            EntryType = EventLogEntryType.Warning;
            MessageBodyParams = new object[] { currentVersion };
        }

        protected override string Text
        {
            get { return "No updates could be listed on the download sites (current version {0})"; }
        }
    }
}
