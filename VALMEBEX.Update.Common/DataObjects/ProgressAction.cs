/*
 * Defines three progress action values: Both, Download and Install.
 */
using ICSharpCode.SharpZipLib.Zip;

namespace VALMEBEX.Update.Common.DataObjects
{
    public enum ProgressAction
    {
        /// <summary>
        /// Zero value, so an unassigned ProgressAction defaults to Both.
        /// </summary>
        Both,
        Download,
        Install
    }
}
