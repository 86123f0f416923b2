using System;

namespace VALMEBEX.Update.Common.DataObjects
{
    /// <summary>
    /// The weekly automatic update: the weekday and the time of day it runs.
    /// </summary>
    public class ScheduleInfo
    {
        public DayOfWeek UpdateDay { get; set; }

        public TimeSpan UpdateTime { get; set; }
    }
}
