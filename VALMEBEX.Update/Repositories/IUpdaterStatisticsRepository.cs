/*
 * SetLastCheckTime returns a non-nullable DateTime, while GetLastCheckTime may return null.
 */
using VALMEBEX.Update.Common.DataObjects;
using System;

namespace VALMEBEX.Update.Repositories
{
  public interface IUpdaterStatisticsRepository
  {
    DateTime SetLastCheckTime();
    ILastSuccessfulUpdateInfo GetLastSuccessfulUpdateInfo();
    DateTime? GetLastCheckTime();
  }
}
