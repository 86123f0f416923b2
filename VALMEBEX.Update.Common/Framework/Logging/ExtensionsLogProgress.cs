/*
 * An Information entry for one step of an extension run. With "PrintFix", "1.2.0" and "Copying",
 * the text reads "Extension PrintFix 1.2.0: Copying".
 */
using System.Diagnostics;

namespace VALMEBEX.Update.Common.Framework.Logging
{
    public class ExtensionsLogProgress : TraceEventBase
    {
        public ExtensionsLogProgress(string name, string version, string message)
        {
            EntryType = EventLogEntryType.Information;
            MessageBodyParams = new object[] { name, version, message };
        }

        protected override string Text
        {
            get { return "Extension {0} {1}: {2}"; }
        }
    }
}
