using System;

namespace VALMEBEX.Update.Common.DataObjects
{
    /// <summary>
    /// One logged run. Success stays null until the run has ended.
    /// </summary>
    public class ProgressLog
    {
        public Guid Id { get; set; }
        public Version Version { get; set; }
        public DateTime Started { get; set; }
        public bool? Success { get; set; }
        public bool IsManualUpdate { get; set; }
        public UpdaterAction Action { get; set; }
    }
}
