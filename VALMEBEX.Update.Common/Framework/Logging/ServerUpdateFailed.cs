/*
 * An error trace event for a failed update of the FM application server folder; the exception's
 * ToString follows the text on a separate line.
 */
using System;

namespace VALMEBEX.Update.Common.Framework.Logging
{
    public class ServerUpdateFailed : TraceEventBase
    {
        public ServerUpdateFailed(Exception e)
        {
            AdditionalDataParams = new object[] { e.ToString() };
        }

        protected override string Text
        {
            get { return "The update of the FM application server folder failed"; }
        }
    }
}
