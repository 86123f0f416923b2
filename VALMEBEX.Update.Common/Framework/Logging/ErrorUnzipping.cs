/*
 * An event for a failed unzip of the update. The exception's ToString, stack trace included, is
 * its only data.
 */
using System;

namespace VALMEBEX.Update.Common.Framework.Logging
{
    public class ErrorUnzipping : TraceEventBase
    {
        public ErrorUnzipping(Exception e)
        {
            AdditionalDataParams = new object[] { e.ToString() };
        }

        protected override string Text
        {
            get { return "Unable to unzip the update"; }
        }
    }
}
