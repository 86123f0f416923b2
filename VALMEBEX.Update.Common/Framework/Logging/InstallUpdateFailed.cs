/*
 * A trace event for a failed update installation, logged as an error; the exception's full
 * ToString goes on its own line after the text.
 */
using System;

namespace VALMEBEX.Update.Common.Framework.Logging
{
    public class InstallUpdateFailed : TraceEventBase
    {
        public InstallUpdateFailed(Exception e)
        {
            AdditionalDataParams = new object[] { e.ToString() };
        }

        protected override string Text
        {
            get { return "The installation of the update failed"; }
        }
    }
}
