using System.IO;

namespace VALMEBEX.Update.Common.DataObjects
{
    /// <summary>
    /// One downloaded extension: a folder in the extensions folder named "Name_Version", e.g.
    /// "PrintFix_1.2.0". Name and PrintVersion are read from the folder name on every call.
    /// </summary>
    public class ExtensionFileInfo
    {
        public string LocalPath { get; set; }

        private string FolderName
        {
            get { return string.IsNullOrEmpty(LocalPath) ? string.Empty : Path.GetFileName(LocalPath.TrimEnd('\\', '/')); }
        }

        /// <summary>
        /// The folder name before its last underscore, or the whole name when it has none.
        /// </summary>
        public string Name
        {
            get
            {
                var index = FolderName.LastIndexOf('_');
                return index > 0 ? FolderName.Substring(0, index) : FolderName;
            }
        }

        /// <summary>
        /// The folder name after its last underscore, or empty text when it has none.
        /// </summary>
        public string PrintVersion
        {
            get
            {
                var index = FolderName.LastIndexOf('_');
                return index > 0 ? FolderName.Substring(index + 1) : string.Empty;
            }
        }
    }
}
