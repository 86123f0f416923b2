/*
 * Checks that a service with a fixed name exists, returning an Error result with the localized
 * message when it does not and a default PrerequisiteResult otherwise.
 */
using VALMEBEX.Update.Common.Framework.Logging;
using VALMEBEX.Update.Common.Utilities;

namespace VALMEBEX.Update.Prerequisites
{
    /// <summary>
    /// Perform a Check on The FM application sever to see that it can actually be found
    /// </summary>
    public class AppServerServiceFound : Prerequisite
    {
        private readonly IServiceInformation serviceInformation;

        public AppServerServiceFound (
            IServiceInformation serviceInformation, 
            ILog log) : base(log)
        {
            this.serviceInformation = serviceInformation;
            // Order 5 sits between the folder checks at 4 and the restart check at 6.
            order = 5;
        }

        public override PrerequisiteResult CheckPrerequisiteFails()
        {
            // The service name is passed exactly as written, so renaming the service would make
            // this check fail.
            if (!serviceInformation.Exists("eResept Forskrivningsmodul Server"))
            {
                return new PrerequisiteResult()
                {
                    Message = I18N.PrerequisiteAppServerServiceFoundFail,
                    Result = CheckResult.Error
                };
            }

            return new PrerequisiteResult();
        }
    }
}
