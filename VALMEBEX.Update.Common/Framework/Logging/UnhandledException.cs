/*
 * Uses the base's name-derived text, "Unhandled exception", followed by the exception's ToString;
 * it is logged as an error.
 */
using System;

namespace VALMEBEX.Update.Common.Framework.Logging
{
    public class UnhandledException : TraceEventBase
    {
        public UnhandledException(Exception e)
        {
            AdditionalDataParams = new object[] { e.ToString() };
        }
    }
}
