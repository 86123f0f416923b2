/*
 * Starts with the given status, an empty Updates list and a null NewerUpdate.
 */
using System.Collections.Generic;

namespace VALMEBEX.Update.Common.DataObjects
{
    public class FmNewVersionLookupResult : IFmNewVersionLookupResult
    {
        public FmNewVersionLookupResult(RemoteFileStatus result)
        {
            Result = result;
            // The list is created here and has a private setter, so it is filled in place and
            // never replaced.
            Updates = new List<FmUpdateFileInfo>();
        }

        public RemoteFileStatus Result { get; set; }
        public IList<FmUpdateFileInfo> Updates { get; private set; }
        public FmUpdateFileInfo NewerUpdate { get; set; }
    }
}
