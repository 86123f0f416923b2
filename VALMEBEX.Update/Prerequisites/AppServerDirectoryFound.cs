/*
 * Reports an error with a localized message when the application server returns no folder, and
 * otherwise a default PrerequisiteResult.
 */
using VALMEBEX.Update.Common.Framework.Logging;
using VALMEBEX.Update.Utilities;

namespace VALMEBEX.Update.Prerequisites
{
    public class AppServerDirectoryFound : Prerequisite
	{
		private readonly IApplicationServer applicationServer;

		public AppServerDirectoryFound(IApplicationServer applicationServer, ILog log) : base(log)
		{
			this.applicationServer = applicationServer;

            // Sets the inherited order field to 3. ActiveNotificationsConfigured does not set this
            // field.
            order = 3;
		}
		
		public override PrerequisiteResult CheckPrerequisiteFails()
		{
			// Only null counts as not found, so an empty path string still passes this check.
			if (applicationServer.GetApplicationServerFolder() == null)
			{
                return new PrerequisiteResult
                {
                    Message = I18N.PrerequisiteAppServerDirectoryFoundFail, 
                    Result = CheckResult.Error
                };
			}

            return new PrerequisiteResult();
        }
	}
}
