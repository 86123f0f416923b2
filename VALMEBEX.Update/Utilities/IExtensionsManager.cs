/*
 * Lists local extension files, deletes a given list of them, registers one in the database, and
 * maps a name and version string to extension info.
 */
using System.Collections.Generic;
using VALMEBEX.Update.Common.DataObjects;

namespace VALMEBEX.Update.Utilities
{
  public interface IExtensionsManager
  {
    IList<ExtensionFileInfo> GetLocalExtensions();
    void DeleteExtensions(List<ExtensionFileInfo> deleteExtensions);
    void RegisterExtensionInDb(ExtensionFileInfo extension);
    IExtensionInfo MapExtension(string extensionName, string version);
  }
}
