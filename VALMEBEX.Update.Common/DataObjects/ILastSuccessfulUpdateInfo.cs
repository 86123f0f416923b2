/*
 * The get-only side of LastSuccessfulUpdateInfo: the run time and the installed version.
 */
using System;

namespace VALMEBEX.Update.Common.DataObjects
{
    public interface ILastSuccessfulUpdateInfo
    {
        DateTime UpdatedOn { get; }
        Version UpdatedToVersion { get; }
    }
}
