/*
 * Rolls everything back using a database backup's info and reports progress through a string
 * callback.
 */
using System;
using VALMEBEX.Update.DataObjects;

namespace VALMEBEX.Update.Utilities
{
  public interface IUpdateRollbackHandler
  {
    void RollbackAll(IDbBackupInfo dbBackupInfo, Action<string> reportProgress);
  }
}
