/*
 * A trace event for a failed update of the updater itself; it is an error, and its extra line is
 * the exception's ToString.
 */
using System;

namespace VALMEBEX.Update.Common.Framework.Logging
{
    public class MetaUpdateFailed : TraceEventBase
    {
        public MetaUpdateFailed(Exception e)
        {
            AdditionalDataParams = new object[] { e.ToString() };
        }

        protected override string Text
        {
            get { return "The update of the updater failed"; }
        }
    }
}
