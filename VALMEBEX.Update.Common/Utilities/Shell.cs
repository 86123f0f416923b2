using System;
using System.Threading;
using Shell32;

namespace VALMEBEX.Update.Common.Utilities
{
    /// <summary>
    /// Unzips through the Windows shell, which keeps subfolders and, with these flags, overwrites
    /// without prompting.
    /// </summary>
    public class Shell : IShell
    {
        #region Constants
        
        /// <summary>
        /// These are distinct bits, so adding them equals OR-ing them: 4 + 16 = 20.
        /// </summary>
        private const int NoProgressDialog = 4;
        private const int AlwaysAnswerYesToAll = 16;
        
        #endregion

        /// <summary>
        /// Unzips a file.
        /// </summary>
        /// <param name="zipFilename">The filename/path of the zip file.</param>
        /// <param name="destinationPath">The destination path where the unzipped files need to be deposited.</param>
        /// <remarks>
        /// Another option to cross-check was using SharpZipLib.
        /// This article :
        /// http://www.codeproject.com/Articles/614346/Creating-and-Extracting-Archive-Zip-Files-Usin.aspx
        /// provided an alternative way where the dll needs to be added.
        /// However it has an issue:
        /// 
        ///  We find that our update module is using SharpZipLib (the zipping
        /// module we use), which doesn't support zipping of directories. It
        /// only supports zipping/unzipping of individual files.
        /// 
        /// The Shell option gives an added advantage of Overwriting of files
        /// as well as recreating of folder structures.
        /// 
        /// The only disadvantage is we need to bring in an import of Shell32
        /// </remarks>
        public void UnzipFile(string zipFilename, string destinationPath)
        {
            Shell32.Shell shell = (Shell32.Shell)Activator.CreateInstance(Type.GetTypeFromCLSID(new Guid("13709620-C279-11CE-A49E-444553540000"))); //Shell object
            // NameSpace returns null for a path the shell cannot open, so a missing zip or
            // destination then throws NullReferenceException.
            Folder sourceFile = shell.NameSpace(zipFilename); //Source zip file
            Folder destinationFolder = shell.NameSpace(destinationPath); //Destination - where they will be extracted
            // Copying the archive's top-level items rather than the archive itself puts its
            // contents directly in the destination.
            FolderItems sourceFiles = sourceFile.Items();
            destinationFolder.CopyHere(sourceFiles, NoProgressDialog + AlwaysAnswerYesToAll); 
            //NoProgressDialog is flag = 4
            // AlwaysAnswerYesToAll flag = 16. Read http://msdn.microsoft.com/en-us/library/bb787866(v=vs.85).aspx
            // to see all enum values possible for CopyHere. 
            //They can be added up to display multiple Info Cues
            // CopyHere returns before the shell has copied, so wait until every item is there.
            while (destinationFolder.Items().Count < sourceFiles.Count)
            {
                Thread.Sleep(100);
            }
        }
    }
}
