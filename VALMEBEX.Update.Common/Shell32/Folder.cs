/*
 * Declares a COM-imported shell folder interface exposing two calls: listing its items and copying
 * items into it.
 */
using System.Runtime.InteropServices;

namespace Shell32
{
    /// <summary>
    /// Folder interface. Needed for Unzipping.
    /// </summary>
    [System.Runtime.InteropServices.ComImport]
    [System.Runtime.InteropServices.TypeIdentifier]
    [System.Runtime.InteropServices.Guid("BBCBDE60-C3FF-11CE-8350-444553540000")]
    [System.Reflection.DefaultMember("Title")]
    public interface Folder
    {
        [DispId(1610743812)]
        [return: MarshalAs(UnmanagedType.Interface)]
        FolderItems Items();
        /// <summary>
        /// Both arguments marshal as VARIANTs, so options may be an integer of summed flags.
        /// </summary>
        [DispId(1610743816)]
        void CopyHere([In][MarshalAs(UnmanagedType.Struct)] object vItem, [In][Optional][MarshalAs(UnmanagedType.Struct)] object vOptions);
    }
}
