/*
 * Trace event that carries a migration failure message as its only detail parameter.
 */
namespace VALMEBEX.Update.Common.Framework.Logging
{
    public class MigrationFailed : TraceEventBase
    {
        public MigrationFailed(string msg)
        {
            MessageDetailsParams = new[] { msg };
        }
    }
}
