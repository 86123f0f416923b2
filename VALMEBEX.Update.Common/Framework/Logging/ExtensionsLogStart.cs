/*
 * An Information entry for an extension's start. The three arguments fill the placeholders in
 * order, e.g. "Extension PrintFix 1.2.0 started. Installing".
 */
using System.Diagnostics;

namespace VALMEBEX.Update.Common.Framework.Logging
{
    public class ExtensionsLogStart : TraceEventBase
    {
        public ExtensionsLogStart(string name, string version, string message)
        {
            EntryType = EventLogEntryType.Information;
            MessageBodyParams = new object[] { name, version, message };
        }

        protected override string Text
        {
            get { return "Extension {0} {1} started. {2}"; }
        }
    }
}
