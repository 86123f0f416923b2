/*
 * A trace event, raised as a warning rather than an error, for a failed free-space check on the FM
 * database server; the exception text follows.
 */
using System.Diagnostics;
using System;

namespace VALMEBEX.Update.Common.Framework.Logging
{
    public class UnableToCheckDatabaseDiskSpace : TraceEventBase
    {
        public UnableToCheckDatabaseDiskSpace(Exception e)
        {
            EntryType = EventLogEntryType.Warning;
            AdditionalDataParams = new object[] { e.ToString() };
        }

        protected override string Text
        {
            get { return "Unable to check the free disk space on the FM database server"; }
        }
    }
}
