/*
 * Keeps a stored list of client install folders and reports, for each one, whether it exists and
 * contains FM.Client.App.exe. Validity is never stored; it is recomputed from the disk every time
 * a folder is returned. When nothing is stored yet, listing seeds the store. It probes a fixed set
 * of candidate folders and the folder of the registered COM local server, then saves each valid
 * hit through AddFolder. Every database operation opens its own data context and disposes it
 * before returning.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using VALMEBEX.Update.Common.Utilities;
using VALMEBEX.Update.Repositories.Impl;
using VALMEBEX.Update.Common.DataObjects;
using VALMEBEX.Update.Common.Framework.I18N;
using Microsoft.Win32;

namespace VALMEBEX.Update.Repositories
{
    public class FmClientFolderRepository : IFmClientFolderRepository
    {
        private readonly IDataContextProvider dataContextProvider;
        private readonly IFile file;
        private readonly IPath path;
        private readonly IDirectory directory;

        [ImportingConstructor]
        public FmClientFolderRepository(IDataContextProvider dataContextProvider, IFile file, IPath path, IDirectory directory)
        {
            this.dataContextProvider = dataContextProvider;
            this.file = file;
            this.path = path;
            this.directory = directory;
        }

        /// <summary>
        /// Saves the path as given, with no validity or duplicate check, and validates only after
        /// the commit. An invalid folder is therefore still stored, but it is returned flagged with
        /// a reason.
        /// </summary>
        public FmClientFolderInfo AddFolder(string folderPath)
        {
            var folder = new FmClientFolderEntity { Id = Guid.NewGuid(), FolderPath = folderPath };

            using (var db = dataContextProvider.GetNewDataContext())
            {
                db.FmClientFolders.AddObject(folder);
                db.SaveChanges();
            }

            var valid = IsClientFolderValid(folder.FolderPath);
            return new FmClientFolderInfo(folder.Id, folder.FolderPath, valid.Item2, valid.Item1);
        }

        /// <summary>
        /// Item1 is true only when the directory exists and holds the executable. Item2 is null
        /// when valid, otherwise the localized reason; a missing folder takes precedence over a
        /// missing executable.
        /// </summary>
        private Tuple<bool,string>IsClientFolderValid(string folder)
        {
            var folderExists = directory.Exists(folder);
            var applicationExists = file.Exists(path.Combine(folder, "FM.Client.App.exe"));
            var valid = folderExists && applicationExists;
            string invalidReason = null;
            var i18NProperties = I18NProperties.Instance;
            if (!valid) 
            {
                invalidReason = !folderExists ? i18NProperties.SettingsFmClientFolderMissing : i18NProperties.SettingsFmClientApplicationMissing;
            }
            
            return new Tuple<bool, string>(valid, invalidReason);
        }

        public IList<FmClientFolderInfo> GetFmClientFolders()
        {
            var ret = new List<FmClientFolderInfo>();
            List<FmClientFolderEntity> savedFolders;
            using (var db = dataContextProvider.GetNewDataContext())
            {
                savedFolders = db.FmClientFolders.ToList();
            }

            // Seeding runs only while the store is empty. Once any folder is saved, candidates are
            // never probed again, even if every saved folder has become invalid.
            if (!savedFolders.Any())
            {
                // Only valid candidates are saved here, unlike a direct AddFolder call, which
                // stores any path.
                FmClientConstants.PossibleClientFolders.ForEach(x => {if(IsClientFolderValid(x).Item1) ret.Add(AddFolder(x));});

                var folder = TryFindClientByComRegistration();
                // Skips the registered folder when an entry added just above has exactly the same
                // string; the comparison is ordinal and case-sensitive.
                if (!string.IsNullOrEmpty(folder) && ret.All(x => x.FolderName != folder) && IsClientFolderValid(folder).Item1)
                {
                    ret.Add(AddFolder(folder));
                }

                return ret;
            }

            // Each saved folder is revalidated on every call, so the result reflects the current
            // disk state.
            return savedFolders.Select(folder => new { folder, isValid= IsClientFolderValid(folder.FolderPath)})
                    .Select(c => new FmClientFolderInfo(c.folder.Id, c.folder.FolderPath, c.isValid.Item2, c.isValid.Item1))
                    .ToList();
        }

        public void RemoveFolder(FmClientFolderInfo folderToRemove)
        {
            using (var db = dataContextProvider.GetNewDataContext())
            {
                var folder = db.FmClientFolders.FirstOrDefault(x => x.Id == folderToRemove.Id);
                db.FmClientFolders.DeleteObject(folder);
                db.SaveChanges();
            }   
        }

        /// <summary>
        /// Resolves the ProgID to a class id and reads the default value of its LocalServer32 key.
        /// It then returns the directory part of that value, for example C:\X\app.exe gives C:\X.
        /// Null is returned when the ProgID, the key or the value is absent.
        /// </summary>
        private string TryFindClientByComRegistration()
        {
            object folder = null;
            var clsId = GetClassIdFromProgId("eResept.Forskrivningsmodul.1");
            if (clsId != null)
            {
                var serverKey = string.Concat("CLSID\\", clsId, @"\LocalServer32");
                // The 32-bit registry view is opened explicitly so a 64-bit process still finds
                // registrations of 32-bit servers.
                using (var server32Key = RegistryKey.OpenBaseKey(RegistryHive.ClassesRoot, RegistryView.Registry32))
                using (var subKey = server32Key.OpenSubKey(serverKey))
                {
                    folder = subKey == null ? null : subKey.GetValue(null);
                }
            }
            if (folder == null)
                return null;
            return path.GetDirectoryName(folder.ToString());
        }

        /// <summary>
        /// Reads the default value of ProgID\CLSID under HKEY_CLASSES_ROOT, or returns null when
        /// that key is absent. The cast throws if the value is present but is not a string.
        /// </summary>
        private static string GetClassIdFromProgId(string progId)
        {
            string key = string.Concat(progId, @"\CLSID\");
            using (var clsidSubKey = Registry.ClassesRoot.OpenSubKey(key))
            {
                if (clsidSubKey != null)
                {
                    return (string)clsidSubKey.GetValue(null);
                }
            }
            return null;
        }
    }
}
