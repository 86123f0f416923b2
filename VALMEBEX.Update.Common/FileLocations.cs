/*
 * Fixed names and derived paths for the updater's folders, its database file and its console
 * executable, all resolved relative to where the running assembly sits.
 */
using System.IO;
using System.Reflection;

namespace VALMEBEX.Update.Common
{
    public static class FileLocations
    {
        public const string DatabaseFileName = "Database.sdf";

        public const string FmUpdateFolderName = "VALMEBEX.Update";

        public const string FmUpdateMetaFolderName = "VALMEBEX.Update.Meta";

        public const string FmUpdateConsoleAppFolderName = "VALMEBEX.Update.ConsoleApp";

        public const string FmUpdateConsoleAppExecutable = "VALMEBEX.Update.ConsoleApp.exe";

        public static string FmUpdateBaseFolder
        {
            // Goes two levels up from the assembly's folder and is recomputed on each access. For
            // example, C:\X\VALMEBEX.Update\a.dll gives C:\X\VALMEBEX.Update and then C:\X.
            get { return Directory.GetParent(Directory.GetParent(Assembly.GetExecutingAssembly().Location).ToString()).ToString(); }
        }

        /// <summary>
        /// Computed once at type initialization. FmUpdateAssembly below relies on this field being
        /// initialized first, which the textual order of static initializers ensures.
        /// </summary>
        public static readonly string FmUpdateFolder = Path.Combine(FmUpdateBaseFolder, FmUpdateFolderName);

        public static readonly string FmUpdateMetaFolder = Path.Combine(FmUpdateBaseFolder, FmUpdateMetaFolderName);

        public static readonly string FmUpdateAssembly = Path.Combine(FmUpdateFolder, "VALMEBEX.Update.dll");
    }
}
