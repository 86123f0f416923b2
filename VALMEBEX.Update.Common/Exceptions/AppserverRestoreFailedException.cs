using System;

namespace VALMEBEX.Update.Common.Exceptions
{
  /// <summary>
  /// The application server folder could not be restored from its backup.
  /// </summary>
  public class AppserverRestoreFailedException : Exception
  {
    public AppserverRestoreFailedException(string folder)
      : base(string.Format("Unable to restore application server folder {0} from its backup", folder))
    {
    }
  }
}
