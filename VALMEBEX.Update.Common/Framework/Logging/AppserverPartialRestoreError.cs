/*
 * Records a failed restore of missing application server files and passes the folder as the only
 * message parameter.
 */
using System;

namespace VALMEBEX.Update.Common.Framework.Logging
{
    public class AppserverPartialRestoreError : TraceEventBase
    {
        public AppserverPartialRestoreError(string appserverFolder, Exception e)
        {
            MessageBodyParams = new object[] { appserverFolder };
            // e must not be null, since its ToString is called here. That text includes the stack
            // trace.
            AdditionalDataParams = new object[] { e.ToString() };
        }

        protected override string Text
        {
            get { return "Error when restoring the missing files of the FM application server folder {0}"; }
        }
    }
}
