/*
 * An event for a failed client folder update. e must not be null, because the constructor calls
 * e.ToString().
 */
using System;

namespace VALMEBEX.Update.Common.Framework.Logging
{
    public class ClientUpdateFailed : TraceEventBase
    {
        public ClientUpdateFailed(Exception e)
        {
            AdditionalDataParams = new object[] { e.ToString() };
        }

        protected override string Text
        {
            get { return "The update of the FM client folders failed"; }
        }
    }
}
