/*
 * Registers extension files, and maps an extension name and a version string to extension info.
 */
using VALMEBEX.Update.Common.DataObjects;

namespace VALMEBEX.Update.Repositories
{
  public interface IExtensionsRepository
  {
    void RegisterExtension(ExtensionFileInfo extension);
    IExtensionInfo MapExtension(string extensionName, string version);
  }
}
