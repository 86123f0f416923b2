/*
 * A trace event, raised as a warning rather than an error, for a failed size check on the FM
 * database; the exception text follows.
 */
using System.Diagnostics;
using System;

namespace VALMEBEX.Update.Common.Framework.Logging
{
    public class UnableToCheckDatabaseSize : TraceEventBase
    {
        public UnableToCheckDatabaseSize(Exception e)
        {
            EntryType = EventLogEntryType.Warning;
            AdditionalDataParams = new object[] { e.ToString() };
        }

        protected override string Text
        {
            get { return "Unable to check the size of the FM database"; }
        }
    }
}
