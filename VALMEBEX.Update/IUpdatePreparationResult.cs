using VALMEBEX.Update.DataObjects;

namespace VALMEBEX.Update
{
  /// <summary>
  /// DbBackupInfo is what a rollback restores the database from; it may be set when Successful is
  /// false.
  /// </summary>
  public interface IUpdatePreparationResult
  {
    IDbBackupInfo DbBackupInfo { get; }
    bool Successful { get; }
  }
}
