/*
 * Fails with an error unless at least one registered client folder reports itself valid, so an
 * empty folder list also fails. Its order value is 8, just below the writable check (9) and the
 * locked-file check (10).
 */
using System.Linq;
using VALMEBEX.Update.Common.Framework.Logging;
using VALMEBEX.Update.Repositories;
using VALMEBEX.Update.Common.Framework.I18N;

namespace VALMEBEX.Update.Prerequisites
{
    public class ClientDirectoryFound : Prerequisite
    {
        readonly IFmClientFolderRepository fmClientFolderRepository;

        public ClientDirectoryFound(IFmClientFolderRepository fmClientFolderRepository, ILog log) : base(log)
        {
            this.fmClientFolderRepository = fmClientFolderRepository;
            order = 8;
        }

        public override PrerequisiteResult CheckPrerequisiteFails()
        {
            if (!(fmClientFolderRepository.GetFmClientFolders().Any(x => x.IsValid)))
            {
                return new PrerequisiteResult {Message = I18N.PrerequisiteClientDirectoryFoundFail, Result = CheckResult.Error};
            }

            return new PrerequisiteResult();
        }
    }
}
