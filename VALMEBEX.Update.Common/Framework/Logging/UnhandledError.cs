/*
 * An error trace event headed by the title, followed by the message and details as separate lines
 * and, when one is given, the exception's ToString.
 */
using System;

namespace VALMEBEX.Update.Common.Framework.Logging
{
    public class UnhandledError : TraceEventBase
    {
        public UnhandledError(string title, string message, string details, Exception e)
        {
            MessageBodyParams = new object[] { title };
            MessageDetailsParams = new object[] { message, details };
            // A null exception leaves this array null, and Message treats that as empty.
            AdditionalDataParams = e == null ? null : new object[] { e.ToString() };
        }

        protected override string Text
        {
            get { return "Unhandled error: {0}"; }
        }
    }
}
