/*
 * An exception type that carries a message and, optionally, the exception that caused it.
 */
using System;

namespace VALMEBEX.Update.Common.Framework.Logging
{
    public class FmException : Exception
    {
        public FmException(string message, Exception innerException = null)
            : base(message, innerException)
        {
        }
    }
}
