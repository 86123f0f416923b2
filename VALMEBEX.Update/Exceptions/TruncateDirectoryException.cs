using System;

namespace VALMEBEX.Update.Exceptions
{
  /// <summary>
  /// Emptying a folder failed part way; the folder may be missing some of its files.
  /// </summary>
  public class TruncateDirectoryException : Exception
  {
    public TruncateDirectoryException(string folder, Exception innerException)
      : base(string.Format("Unable to empty folder {0}: {1}", folder, innerException.Message), innerException)
    {
    }
  }
}
