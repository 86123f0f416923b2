/*
 * Restores client folders: all of them, a given list of them, or only the missing files in one
 * named folder.
 */
using System.Collections.Generic;
using VALMEBEX.Update.Common.DataObjects;

namespace VALMEBEX.Update.Utilities
{
  public interface IRestoreClientFiles
  {
    void RestoreAllClientFolders();
    void RestoreClientFolders(List<FmClientFolderInfo> folders);
    void RestoreMissingClientFilesInFolder(string folderName);
  }
}
