/*
 * Carries the details of one FM database backup. Only the constructor sets the properties, through
 * private setters, so holders of IDbBackupInfo can read them but not change them.
 */
using System;

namespace VALMEBEX.Update.DataObjects
{
  public class DbBackupInfo : IDbBackupInfo
  {
    public DbBackupInfo(string databaseName, string databaseBackupFile, string logBackupFile, DateTime created)
    {
      DatabaseName = databaseName;
      DatabaseBackupFile = databaseBackupFile;
      LogBackupFile = logBackupFile;
      Created = created;
    }

    public string DatabaseName { get; private set; }
    public string DatabaseBackupFile { get; private set; }
    public string LogBackupFile { get; private set; }
    public DateTime Created { get; private set; }
  }
}
