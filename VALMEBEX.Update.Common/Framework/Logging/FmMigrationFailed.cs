/*
 * A trace event for a failed FM application server migration, logged as an error (the base
 * default), with the message filling the {0} placeholder.
 */
namespace VALMEBEX.Update.Common.Framework.Logging
{
    public class FmMigrationFailed : TraceEventBase
    {
        public FmMigrationFailed(string message)
        {
            MessageBodyParams = new object[] { message };
        }

        protected override string Text
        {
            get { return "The FM application server migration failed: {0}"; }
        }
    }
}
