/*
 * Gets the system ready for an update by stopping the application server, optionally releasing
 * locks on the client folders, and backing up the client folders, the database and the application
 * server folder. PrepareUpdate runs these steps in that order and stops at the first one that
 * fails, so, for example, no folder is copied unless the server has stopped. Each step logs its
 * own progress and catches its own exceptions, turning them into a false or null result. Callers
 * therefore learn of failure only through the returned UpdatePreparationResult.
 */
using System;
using System.Linq;
using VALMEBEX.Update.Common.DataObjects;
using VALMEBEX.Update.Common.Framework.Logging;
using VALMEBEX.Update.Common.Framework.Models;
using VALMEBEX.Update.Common.Utilities;
using VALMEBEX.Update.DataObjects;
using VALMEBEX.Update.Repositories;
using VALMEBEX.Update.Common.Framework.I18N;
using VALMEBEX.Update.Utilities;

namespace VALMEBEX.Update
{
  public class UpdatePreparer : IUpdatePreparer
  {
    private readonly IDirectoryBackupManager backupManager;
    private readonly IDatabaseBackupManager databaseBackupManager;
    private readonly IFmClientFolderRepository fmClientFolderRepository;
    private readonly IApplicationServer applicationServer;
    private readonly IDirectory directory;
    private readonly IPath path;
    
    private readonly IProgressLogger progressLogger;
    private readonly ILog log;
    private readonly IFileUtility fileUtility;
    private readonly IExeFileUnlocker unlocker;
    private readonly IUpdaterSystemConfigurationRepository systemConfigurationRepository;
    private readonly IProgressModel progressModel;

    private I18NProperties I18N
    {
      get { return I18NProperties.Instance; }
    }

    public UpdatePreparer(IDirectoryBackupManager backupManager, IDatabaseBackupManager databaseBackupManager,
      IFmClientFolderRepository fmClientFolderRepository, IApplicationServer applicationServer,
                 IDirectory directory, IPath path, IProgressLogger progressLogger,
      ILog log, IFileUtility fileUtility, IExeFileUnlocker unlocker, IUpdaterSystemConfigurationRepository systemConfigurationRepository, IProgressModel progressModel)
    {
      this.backupManager = backupManager;
      this.databaseBackupManager = databaseBackupManager;
      this.fmClientFolderRepository = fmClientFolderRepository;
      this.applicationServer = applicationServer;
      this.directory = directory;
      this.path = path;
      
      this.progressLogger = progressLogger;
      this.log = log;
      this.fileUtility = fileUtility;
      this.unlocker = unlocker;
      this.systemConfigurationRepository = systemConfigurationRepository;
      this.progressModel = progressModel;
    }

    #region IUpdatePreparer Members

    /// <summary>
    /// Reports step 2 of the overall progress. The database backup info is returned even when the
    /// later server folder backup fails, so a failed result can still carry a non-null backup.
    /// </summary>
    public IUpdatePreparationResult PrepareUpdate()
    {
      progressModel.ReportProgressInSteps(2, I18N.ProgressPreparingUpdate);
      progressModel.ReportMessage("...");
      IDbBackupInfo dbBackupInfo = null;
     
      // The && chain short-circuits: if stopping the server fails, no unlocking or backup is
      // attempted.
      bool success = StopAppServer() && CloseConnectionsToClientExe() && BackupClientFolders();
      if (success)
      {
        dbBackupInfo = BackupDatabase(s => progressModel.ReportProgressMessage(s));
        // A null backup counts as failure and skips the server folder backup.
        success = dbBackupInfo != null && BackupServerFolder();
      }

      progressModel.ReportProgressMessage("");
      return new UpdatePreparationResult(dbBackupInfo, success);
    }

    #endregion

    /// <summary>
    /// Releases locks on each valid client folder, but only when the configuration asks for clients
    /// to be disconnected. It returns true in every case, so its return value never ends
    /// preparation.
    /// </summary>
    private bool CloseConnectionsToClientExe()
    {
      if (systemConfigurationRepository.Read().ShouldDisconnectClients)
      {
        progressLogger.LogProgress(I18N.ProgressLogUnlockClientExeFile);
        var validClientFolders = fmClientFolderRepository.GetFmClientFolders().Where(folder => folder.IsValid);
        foreach (var validClientFolder in validClientFolders)
        {
          unlocker.UnlockPath(validClientFolder.FolderName);
        }
      }
      return true;
    }

    private bool BackupClientFolders()
    {
      try
      {
        progressLogger.LogProgress(I18N.ProgressLogStartClientBackup);
        var validClientFolders = fmClientFolderRepository.GetFmClientFolders().Where(folder => folder.IsValid);
        // All stops at the first folder whose backup fails, so later folders are not backed up.
        // With no valid folders, it returns true.
        var success = validClientFolders.All(folder => BackupFolder(folder.FolderName));
        if (success)
        {
          progressLogger.LogProgress(I18N.ProgressLogClientBackupDone);
        }
        else
        {
          progressLogger.LogError(I18N.ProgressLogClientBackupNotDone);
        }
        return success;
      }
      catch (Exception e)
      {
        progressLogger.LogError(I18N.ProgressLogClientBackupFailed(e.Message));
        return false;
      }
    }

    private bool BackupServerFolder()
    {
      try
      {
        progressLogger.LogProgress(I18N.ProgressLogStartServerBackup);
        string appServerFolder = applicationServer.GetApplicationServerFolder();
        // A null or empty server folder counts as failure without touching the file system.
        var success = !string.IsNullOrEmpty(appServerFolder) && BackupFolder(appServerFolder);
        if (success)
        {
          progressLogger.LogProgress(I18N.ProgressLogServerBackupDone);
        }
        else
        {
          progressLogger.LogError(I18N.ProgressLogServerBackupNotDone);
        }
        return success;
      }
      catch (Exception e)
      {
        progressLogger.LogError(I18N.ProgressLogServerBackupFailed(e.Message));
        return false;
      }
    }

    /// <summary>
    /// Backs up a folder into its own "backup" subfolder, for example C:\Program Files\eResept
    /// Forskrivningsmodul\backup, replacing any earlier backup there. Returns false when the source
    /// folder is missing or when any file in the old backup is locked; in that case, the old backup
    /// is left in place.
    /// </summary>
    private bool BackupFolder(string folderName)
    {
      if (!directory.Exists(folderName))
      {
        return false;
      }
      string backupDir = path.Combine(folderName, "backup");
      if (directory.Exists(backupDir))
      {
        // The recursive locked-file check runs before the delete, so a backup holding locked files
        // is not partly deleted.
        if ((directory.GetFiles(backupDir, "*", true)).Any(file => fileUtility.IsFileLocked(file)))
        {
          progressLogger.LogError(I18N.ProgressLogLockedFilesInFolder(backupDir));
          return false;
        }

        directory.Delete(backupDir, true);
      }
      backupManager.Backup(folderName, backupDir);
      // The result comes from Verify on the source and backup folders; any value Backup returns is
      // not used.
      return backupManager.Verify(folderName, backupDir);
    }

    /// <summary>
    /// Returns the database backup manager's info, or null when the manager returns null or throws.
    /// The callback forwards the manager's progress text to the progress bar message.
    /// </summary>
    private IDbBackupInfo BackupDatabase(Action<string> reportProgress)
    {
      try
      {
        progressLogger.LogProgress(I18N.ProgressLogStartDatabaseBackup);
        progressModel.ReportProgressMessage(I18N.BackupProgressBackingUpDatabase(""));
        var dbBackupInfo = databaseBackupManager.Backup(reportProgress);
        if (dbBackupInfo != null)
        {
          progressLogger.LogProgress(I18N.ProgressLogDatabaseBackupDone);
        }
        else
        {
          progressLogger.LogError(I18N.ProgressLogDatabaseBackupNotDone);
        }
        return dbBackupInfo;
      }
      catch (Exception e)
      {
        progressLogger.LogError(I18N.ProgressLogDatabaseBackupFailed(e.Message));
        return null;
      }
    }

    /// <summary>
    /// Puts the server into update mode and, if it is running, stops it and waits up to 60 polls of
    /// 500 ms, about 30 seconds, for it to report stopped. If the server is not running, success is
    /// just the result of SetUpdateMode.
    /// </summary>
    private bool StopAppServer()
    {
      try
      {
        progressLogger.LogProgress(I18N.ProgressLogStoppingAppserver);
        bool success = applicationServer.SetUpdateMode();
        if (success && applicationServer.IsRunning)
        {
          try
          {
            applicationServer.Stop();
          }
          catch (InvalidOperationException e)
          {
            log.Trace(new ErrorWhenStoppingService(e));
          }
          
          var tries = 0;
          while (!applicationServer.IsStopped)
          {
            tries++;
            System.Threading.Thread.Sleep(500);
            if (tries >= 60)
            {
              break;
            }
          }

          // After a timeout this is false, and PrepareUpdate attempts no further steps.
          success = applicationServer.IsStopped;
        }

        if (success)
        {
          progressLogger.LogProgress(I18N.ProgressLogAppserverStopped);
        }
        else
        {
          progressLogger.LogError(I18N.ProgressLogAppserverDidNotStop);
        }
        return success;
      }
      catch (Exception e)
      {
        progressLogger.LogError(I18N.ProgressLogStoppingAppserverFailed(e.Message));
        return false;
      }
    }
  }
}
