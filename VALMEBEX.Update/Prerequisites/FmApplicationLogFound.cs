/*
 * Fails with an error unless the Windows event log named "application" exists and the event source
 * named in the condition is registered on this machine. Exceptions from the EventLog calls are not
 * caught here, and the order stays at 0.
 */
using System.Diagnostics;
using VALMEBEX.Update.Common.Framework.Logging;
using VALMEBEX.Update.Common.Framework.I18N;

namespace VALMEBEX.Update.Prerequisites
{
    public class FmApplicationLogFound : Prerequisite
    {
        private const string LogName = "application";

        public FmApplicationLogFound(ILog log) : base(log)
        {
        }

        public override PrerequisiteResult CheckPrerequisiteFails()
        {
            if (!EventLog.Exists(LogName) || !EventLog.SourceExists("eResept Forskrivningsmodul Server"))
            {
                return new PrerequisiteResult { Message = I18N.PrerequisiteFmApplicationLogNotFound, Result = CheckResult.Error };
            }

            return new PrerequisiteResult();
        }
    }
}
