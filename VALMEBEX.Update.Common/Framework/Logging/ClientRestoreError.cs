/*
 * Carries only the exception's ToString, stack trace included, as additional data. The message has
 * no parameters.
 */
using System;

namespace VALMEBEX.Update.Common.Framework.Logging
{
    public class ClientRestoreError : TraceEventBase
    {
        public ClientRestoreError(Exception e)
        {
            AdditionalDataParams = new object[] { e.ToString() };
        }

        protected override string Text
        {
            get { return "Error when restoring the FM client folders from their backup"; }
        }
    }
}
