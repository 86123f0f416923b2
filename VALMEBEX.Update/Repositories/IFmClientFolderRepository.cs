/*
 * Manages a list of client folders: AddFolder turns a path into folder info, RemoveFolder takes
 * such info back, and GetFmClientFolders returns the folders as a list.
 */
using System.Collections.Generic;
using VALMEBEX.Update.Common.DataObjects;

namespace VALMEBEX.Update.Repositories
{
    public interface IFmClientFolderRepository
    {
        FmClientFolderInfo AddFolder(string folderPath);
        IList<FmClientFolderInfo> GetFmClientFolders();
        void RemoveFolder(FmClientFolderInfo folderToRemove);
    }
}
