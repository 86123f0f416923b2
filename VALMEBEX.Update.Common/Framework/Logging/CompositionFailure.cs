/*
 * An event for a plug-in that could not be loaded. composerName fills {0} and directory fills {1},
 * and the exception text is kept as additional data.
 */
using System;

namespace VALMEBEX.Update.Common.Framework.Logging
{
    public class CompositionFailure : TraceEventBase
    {
        public CompositionFailure(string composerName, string directory, Exception e)
        {
            MessageBodyParams = new object[] { composerName, directory };
            AdditionalDataParams = new object[] { e.ToString() };
        }

        protected override string Text
        {
            get { return "{0} was unable to load the plug-in from {1}"; }
        }
    }
}
