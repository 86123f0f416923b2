using VALMEBEX.Update.Common.Framework;
using VALMEBEX.Update.Utilities;

namespace VALMEBEX.Update
{
  /// <summary>
  /// Installs one downloaded update file; with ignoreWarnings a prerequisite warning does not stop
  /// the install. Cancelling is possible while a failed server migration is being waited for.
  /// </summary>
  public interface IUpdater : ICanCancel
  {
    InstallResult Update(string updateFile, bool ignoreWarnings = false);
  }
}
