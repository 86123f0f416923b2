/*
 * An event for a failed restore of the whole application server folder. Its Text has no
 * placeholders, so it sets no MessageBodyParams.
 */
using System;

namespace VALMEBEX.Update.Common.Framework.Logging
{
    public class AppserverRestoreFailure : TraceEventBase
    {
        public AppserverRestoreFailure(Exception e)
        {
            AdditionalDataParams = new object[] { e.ToString() };
        }

        protected override string Text
        {
            get { return "Error when restoring the FM application server folder from its backup"; }
        }
    }
}
