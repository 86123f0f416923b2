/*
 * Holds the outcome of an update preparation: whether it succeeded and its database backup info,
 * both fixed at construction.
 */
using VALMEBEX.Update.DataObjects;

namespace VALMEBEX.Update
{
  public class UpdatePreparationResult : IUpdatePreparationResult
  {
    public UpdatePreparationResult(IDbBackupInfo dbBackupInfo, bool successful)
    {
      DbBackupInfo = dbBackupInfo;
      Successful = successful;
    }

    public IDbBackupInfo DbBackupInfo { get; private set; }
    public bool Successful { get; private set; }
  }
}
