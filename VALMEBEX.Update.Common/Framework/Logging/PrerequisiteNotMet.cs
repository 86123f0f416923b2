/*
 * An error-level trace event (the base default) for an unmet prerequisite, with the message placed
 * into the text.
 */
namespace VALMEBEX.Update.Common.Framework.Logging
{
    public class PrerequisiteNotMet : TraceEventBase
    {
        public PrerequisiteNotMet(string message)
        {
            MessageBodyParams = new object[] { message };
        }

        protected override string Text
        {
            get { return "Prerequisite not met: {0}"; }
        }
    }
}
