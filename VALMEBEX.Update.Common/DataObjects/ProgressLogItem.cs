/*
 * Each item records a time, a text and a kind of entry, and points by Guid to the run it belongs
 * to.
 */
using System;

namespace VALMEBEX.Update.Common.DataObjects
{
    /// <summary>
    /// One entry of a logged run.
    /// </summary>
    public class ProgressLogItem
    {
        public enum ProgressLogItemType
        {
            Start,
            Progress,
            Warning,
            Error,
            End
        }

        public Guid Id { get; set; }
        public Guid ProgressLogId { get; set; }
        public string Text { get; set; }
        public DateTime Time { get; set; }
        public ProgressLogItemType Status { get; set; }
    }
}
