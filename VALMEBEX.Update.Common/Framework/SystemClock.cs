/*
 * Gives the machine's local current time and date, read fresh on each access.
 */
using System;

namespace VALMEBEX.Update.Common.Framework
{
    public class SystemClock : IClock
    {
        public DateTime Now
        {
            get { return DateTime.Now; }
        }

        public DateTime Today
        {
            get { return DateTime.Today; }
        }
    }
}
