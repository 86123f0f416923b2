/*
 * An event for a failure to stop the application server service. It carries the full exception
 * text and no message parameters.
 */
using System;

namespace VALMEBEX.Update.Common.Framework.Logging
{
    public class ErrorWhenStoppingService : TraceEventBase
    {
        public ErrorWhenStoppingService(Exception e)
        {
            AdditionalDataParams = new object[] { e.ToString() };
        }

        protected override string Text
        {
            get { return "Error when stopping the FM application server service"; }
        }
    }
}
