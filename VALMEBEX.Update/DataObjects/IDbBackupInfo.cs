using System;

namespace VALMEBEX.Update.DataObjects
{
  /// <summary>
  /// Where one backup of the FM database was written: the full backup and, when the database keeps
  /// a log, the log backup taken after it (null otherwise).
  /// </summary>
  public interface IDbBackupInfo
  {
    string DatabaseName { get; }
    string DatabaseBackupFile { get; }
    string LogBackupFile { get; }
    DateTime Created { get; }
  }
}
