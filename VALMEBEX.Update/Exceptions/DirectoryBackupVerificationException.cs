using System;

namespace VALMEBEX.Update.Exceptions
{
  /// <summary>
  /// The copy of a folder does not match its source.
  /// </summary>
  public class DirectoryBackupVerificationException : Exception
  {
    public DirectoryBackupVerificationException(string sourceFolder, string destinationFolder)
      : base(string.Format("The files in {0} do not match those in {1}", destinationFolder, sourceFolder))
    {
    }
  }
}
