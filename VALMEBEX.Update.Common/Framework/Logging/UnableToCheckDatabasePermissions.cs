/*
 * A trace event, raised as a warning rather than an error, for a failed permissions check on the
 * FM database; the exception text follows.
 */
using System.Diagnostics;
using System;

namespace VALMEBEX.Update.Common.Framework.Logging
{
    public class UnableToCheckDatabasePermissions : TraceEventBase
    {
        public UnableToCheckDatabasePermissions(Exception e)
        {
            EntryType = EventLogEntryType.Warning;
            AdditionalDataParams = new object[] { e.ToString() };
        }

        protected override string Text
        {
            get { return "Unable to check the permissions on the FM database"; }
        }
    }
}
