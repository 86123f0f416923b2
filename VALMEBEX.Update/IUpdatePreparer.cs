namespace VALMEBEX.Update
{
  /// <summary>
  /// Stops the server and takes the backups an install needs.
  /// </summary>
  public interface IUpdatePreparer
  {
    IUpdatePreparationResult PrepareUpdate();
  }
}
