using System;

namespace VALMEBEX.Update.Exceptions
{
  /// <summary>
  /// A folder holds files that another process has locked.
  /// </summary>
  public class FileLockException : Exception
  {
    public FileLockException(string folder)
      : base(string.Format("Folder {0} contains locked files", folder))
    {
    }
  }
}
