using System;

namespace VALMEBEX.Update.Common.Exceptions
{
  /// <summary>
  /// A client folder could not be restored from its backup.
  /// </summary>
  public class ClientRestoreFailedException : Exception
  {
    public ClientRestoreFailedException(string folder)
      : base(string.Format("Unable to restore client folder {0} from its backup", folder))
    {
    }
  }
}
