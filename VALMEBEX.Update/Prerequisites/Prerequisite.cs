/*
 * Base for each prerequisite check. Subclasses implement CheckPrerequisiteFails, may set order and
 * may override Tag. Callers use Check for a pass or fail answer, or CheckIfFailsWithMessage for
 * the full result. Both entry points run the check afresh and log any error or warning result.
 */
using VALMEBEX.Update.Common.Framework.Logging;
using VALMEBEX.Update.Common.Framework.I18N;

namespace VALMEBEX.Update.Prerequisites
{
    public abstract class Prerequisite : IPrerequisite
    {
        protected readonly ILog log;
        protected int order;

        public abstract PrerequisiteResult CheckPrerequisiteFails();
        protected I18NProperties I18N { get { return I18NProperties.Instance; } }

        protected Prerequisite(ILog log)
        {
            this.log = log;
        }

        public virtual FilterTag Tag { get { return FilterTag.Other; } }
        public int Order { get { return order; } }

        public bool Check(bool ignoreWarnings = false)
        {
            var prerequisiteResult = CheckPrerequisiteFails();
            LogMessage(prerequisiteResult);

            // Ok always passes. Warning passes only when ignoreWarnings is true. Error always
            // fails.
            return prerequisiteResult.Result == CheckResult.Ok || (ignoreWarnings && prerequisiteResult.Result == CheckResult.Warning);
        }

        public PrerequisiteResult CheckIfFailsWithMessage()
        {
            var prerequisiteResult = CheckPrerequisiteFails();
            LogMessage(prerequisiteResult);

            return prerequisiteResult;
        }

        void LogMessage(PrerequisiteResult prerequisiteResult)
        {
            // Ok results are not logged, including the inconclusive pass from the database disk
            // space check.
            if (prerequisiteResult.Result == CheckResult.Error)
            {
                log.Trace(new PrerequisiteNotMet(prerequisiteResult.Message));
            }
            else if (prerequisiteResult.Result == CheckResult.Warning)
            {
                log.Trace(new PrerequisiteNotMetWarning(prerequisiteResult.Message));
            }
        }
    }
}
