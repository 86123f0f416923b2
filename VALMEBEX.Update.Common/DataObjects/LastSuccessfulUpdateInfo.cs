using System;

namespace VALMEBEX.Update.Common.DataObjects
{
    /// <summary>
    /// When the last successful update run started and the version it installed.
    /// </summary>
    public class LastSuccessfulUpdateInfo : ILastSuccessfulUpdateInfo
    {
        public DateTime UpdatedOn { get; set; }
        public Version UpdatedToVersion { get; set; }
    }
}
