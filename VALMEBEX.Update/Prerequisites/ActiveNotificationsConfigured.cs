/*
 * Tests whether the active notifications server answers, through the injected sender. A failed
 * test yields a warning with a localized message, and a passing test yields a default
 * PrerequisiteResult.
 */
using VALMEBEX.Update.Common.Framework.Logging;
using VALMEBEX.Update.Utilities;

namespace VALMEBEX.Update.Prerequisites
{
	public class ActiveNotificationsConfigured : Prerequisite
	{
		private readonly IActiveNotificationSender activeNotificationSender;

		public ActiveNotificationsConfigured(ILog log, IActiveNotificationSender activeNotificationSender) : base(log)
		{
			this.activeNotificationSender = activeNotificationSender;
		}

		public override PrerequisiteResult CheckPrerequisiteFails()
		{
			// Only a false result from the test produces a message. A true result falls through to
			// the empty default result.
			if (!activeNotificationSender.TestActiveNotificationsServer())
			{
                return new PrerequisiteResult
                {
                    Message = I18N.PrerequisiteActiveNotificationsConfiguredFail, 
                    Result = CheckResult.Warning
                };
            }

            return new PrerequisiteResult();
		}
	}
}
