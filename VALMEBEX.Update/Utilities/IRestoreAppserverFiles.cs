/*
 * Restores the app server folder, either as a whole or only its missing files.
 */
namespace VALMEBEX.Update.Utilities
{
  public interface IRestoreAppserverFiles
  {
    void RestoreAppserverFolder();
    void RestoreMissingFilesInAppserverFolder();
  }
}
