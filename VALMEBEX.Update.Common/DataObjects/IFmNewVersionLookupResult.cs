using System.Collections.Generic;

namespace VALMEBEX.Update.Common.DataObjects
{
    /// <summary>
    /// The update files listed on a download site, and the newest of them that is newer than
    /// what is installed and downloaded (null when none is).
    /// </summary>
    public interface IFmNewVersionLookupResult
    {
        RemoteFileStatus Result { get; set; }
        IList<FmUpdateFileInfo> Updates { get; }
        FmUpdateFileInfo NewerUpdate { get; set; }
    }
}
