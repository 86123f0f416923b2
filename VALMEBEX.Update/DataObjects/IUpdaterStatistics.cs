/*
 * Holds the last update time and the last check time, either of which may be null.
 */
using System;

namespace VALMEBEX.Update.DataObjects
{
  public interface IUpdaterStatistics
  {
        DateTime? LastUpdateTime { get; set; }
        DateTime? LastCheckTime { get; set; }
  }
}
