/*
 * An event for a failed restore of missing client files. Unlike the application server variant, it
 * takes no folder name, only the exception.
 */
using System;

namespace VALMEBEX.Update.Common.Framework.Logging
{
    public class ClientPartialRestoreError : TraceEventBase
    {
        public ClientPartialRestoreError(Exception e)
        {
            AdditionalDataParams = new object[] { e.ToString() };
        }

        protected override string Text
        {
            get { return "Error when restoring the missing files of an FM client folder"; }
        }
    }
}
