/*
 * Runs one update from a downloaded file: it unzips and verifies the package, checks
 * prerequisites, prepares the system through IUpdatePreparer, installs, and then restarts the
 * application server, rolling back if the server will not start. Each stage runs only if the
 * previous one succeeded, and progress is reported to the progress model as steps 1 to 6, with
 * step 2 coming from the preparer. The unzipped folder and the preparation result are kept in
 * fields that carry data from one stage to the next, so the private stages must run in the order
 * Update calls them. Cancelling is passed through to the event log listener that waits for the
 * server to boot.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using VALMEBEX.Update.Common.DataObjects;
using VALMEBEX.Update.Common.Framework;
using VALMEBEX.Update.Common.Framework.Logging;
using VALMEBEX.Update.Common.Framework.Models;
using VALMEBEX.Update.Common.Utilities;
using VALMEBEX.Update.DataObjects;
using VALMEBEX.Update.Prerequisites;
using VALMEBEX.Update.Repositories;
using VALMEBEX.Update.Common.Framework.I18N;
using VALMEBEX.Update.Utilities;

namespace VALMEBEX.Update
{
  public class Updater : IUpdater, ICanCancel
  {
    private readonly ICheckPrerequisites checkprerequisits;
    private readonly IInstallUpdate installUpdate;
    private readonly IUpdatePreparer updatePreparer;
    private readonly IApplicationServer applicationServer;
    private readonly IUnzip unzipper;
    private readonly IEventLogListener eventLogListener;
    private readonly IDownloadVerifier downloadVerifier;
    private readonly IProgressModel progressModel;
    private readonly IProgressLogger progressLogger;
    private readonly IUpdateRollbackHandler updateRollbackHandler;
    private readonly ILog log;
    private readonly IFmClientFolderRepository clientFolderRepository;
    /// <summary>
    /// Set by UnzipAndValidateUpdate and read by the install step.
    /// </summary>
    private string unzippedFolder;
    private readonly VALMEBEX.Update.Common.Utilities.IDirectoryUtility directoryUtility;
    
     public I18NProperties I18N
    {
      get { return I18NProperties.Instance; }
    }

    public event EventHandler OnCanCancelChange;

    /// <summary>
    /// Only directoryUtility is checked for null. The listener's cancel-state event is forwarded,
    /// with this object as sender, to subscribers of OnCanCancelChange.
    /// </summary>
    public Updater(IInstallUpdate installUpdate, IUpdatePreparer updatePreparer, ICheckPrerequisites checkprerequisits, IApplicationServer applicationServer,
      IEventLogListener eventLogListener, IUnzip unzipper, IDownloadVerifier downloadVerifier, IProgressModel progressModel,
      IProgressLogger progressLogger, IUpdateRollbackHandler updateRollbackHandler, ILog log, IFmClientFolderRepository clientFolderRepository, VALMEBEX.Update.Common.Utilities.IDirectoryUtility directoryUtility)
    {
      this.checkprerequisits = checkprerequisits;
      this.installUpdate = installUpdate;
      this.updatePreparer = updatePreparer;
      this.applicationServer = applicationServer;
      this.eventLogListener = eventLogListener;
      this.unzipper = unzipper;
      this.downloadVerifier = downloadVerifier;
      this.progressModel = progressModel;
      this.progressLogger = progressLogger;
      this.updateRollbackHandler = updateRollbackHandler;
      this.log = log;
      this.clientFolderRepository = clientFolderRepository;
      if (directoryUtility == null)
      {
        throw new ArgumentNullException("directoryUtility");
      }
      this.directoryUtility = directoryUtility;
      this.eventLogListener.OnCanCancelChange += RaiseOnCanCancelEventLogListener;

    }

    #region IUpdater Members

    /// <summary>
    /// Returns Failed unless every stage succeeds. An install result other than Failed is still
    /// turned into Failed when the server does not come up, after AppServerStarted has rolled back.
    /// Client folders stay locked for execution throughout and are unlocked in finally, even when
    /// an exception escapes.
    /// </summary>
    public InstallResult Update(string updateFile, bool ignoreWarnings = false)
    {
      try
      {
        LockClientFolders();
        var result = InstallResult.Failed;
        if (UnzipAndValidateUpdate(updateFile) && AllPrerequisitesPass(ignoreWarnings) && UpdateIsPrepared())
        {
          result = UpdateIsInstalledOrRollbackSuccessfully();
          if (result != InstallResult.Failed && !AppServerStarted())
          {
            result = InstallResult.Failed;
          }
        }
        return result;
      }
      finally
      {
        UnlockClientFolders();
      }
    }

    /// <summary>
    /// Locks every folder the repository returns, valid or not, whereas the preparer works only on
    /// valid folders.
    /// </summary>
    private void LockClientFolders()
    {
      foreach (FmClientFolderInfo client in clientFolderRepository.GetFmClientFolders())
      {
        directoryUtility.LockDirectoryForExecute(client.FolderName);
      }
    }

    private void UnlockClientFolders()
    {
      foreach (FmClientFolderInfo client in clientFolderRepository.GetFmClientFolders())
      {
        directoryUtility.UnlockDirectoryForExecute(client.FolderName);
      }
    }

    /// <summary>
    /// Unzip errors are traced and logged and return false. An unzipped package that fails
    /// verification also returns false.
    /// </summary>
    private bool UnzipAndValidateUpdate(string updateFile)
    {
      try
      {
        unzippedFolder = unzipper.UnzipFileToDefaultDirectory(updateFile);
      }
      catch (Exception e)
      {
        log.TraceException(new ErrorUnzipping(e));
        progressLogger.LogError(I18N.ProgressLogErrorUnzipping);
        return false;
      }
      
      progressLogger.LogProgress(I18N.ProgressLogUnzip);
      if (!downloadVerifier.VerifyDownload(unzippedFolder))
      {
        progressLogger.LogError(I18N.ProgressLogInvalidZip);
        return false;
      }
      return true;
    }

    /// <summary>
    /// Success needs both the server running and the boot event seen by the listener, which starts
    /// the server through StartFmApplicationServer. On failure, everything is rolled back using the
    /// database backup from preparation. That field is set by then, because Update calls this
    /// method only after UpdateIsPrepared succeeded.
    /// </summary>
    private bool AppServerStarted()
    {
      bool result = false;
      var eventLogReceived = eventLogListener.StartAndWaitForFmAppServerToCompleteBootUp(StartFmApplicationServer, null, true);
      if (applicationServer.IsRunning & eventLogReceived)
      {
        progressModel.ReportProgressInSteps(5, I18N.ProgressAppServerRunning);
        progressLogger.LogProgress(I18N.ProgressLogServerRunning);
        result = true;
      }
      else
      {
        progressModel.ReportProgressInSteps(6, I18N.ProgressRollback);
        progressLogger.LogError(I18N.ProgressLogServerStartFailed);
        updateRollbackHandler.RollbackAll(updatePreparationResult.DbBackupInfo, s=>progressModel.ReportProgressInSteps(6, I18N.ProgressRollback, s));
      }
      return result;
    }

    /// <summary>
    /// Returns the installer's result unchanged. Only Installed shows the success message at step
    /// 4; any other value shows the failure message.
    /// </summary>
    private InstallResult UpdateIsInstalledOrRollbackSuccessfully()
    {
      progressModel.ReportProgressInSteps(3, I18N.ProgressInstallationStarted);
      progressLogger.LogProgress(I18N.ProgressLogPrepareSuccess);
      var result = installUpdate.Install(unzippedFolder);
      progressModel.ReportProgressInSteps(4,result == InstallResult.Installed ? I18N.ProgressInstallationSuccessful : I18N.ProgressInstallationFailed);
      return result;
    }

    /// <summary>
    /// Set by UpdateIsPrepared and read by AppServerStarted for the rollback.
    /// </summary>
    private IUpdatePreparationResult updatePreparationResult;

    private bool UpdateIsPrepared()
    {
      progressLogger.LogProgress(I18N.ProgressLogPrerequisitesOk);
      updatePreparationResult = updatePreparer.PrepareUpdate();
      return updatePreparationResult.Successful;
    }

    /// <summary>
    /// Any entry returned by the checks counts as failure; ignoreWarnings is passed through to
    /// them.
    /// </summary>
    private bool AllPrerequisitesPass(bool ignoreWarnings = false)
    {
      progressModel.ReportProgressInSteps(1, I18N.ProgressCheckingPrerequisites);
      var failed = checkprerequisits.CheckAllWithMessages(ignoreWarnings);
      if ((failed.Any()))
      {
        ReportFailedPrerequisites(failed.Select(preRes => preRes.Message).ToList());
      }

      return !failed.Any();
    }

    /// <summary>
    /// Shows one on-screen message: a single failure as is, or several as the first message plus
    /// the count of the rest; for example, three failures show the first message and 2. Every
    /// message is still written to the progress log. It is called only with a non-empty list, so
    /// index 0 exists.
    /// </summary>
    private void ReportFailedPrerequisites(List<string> prereqFailedMessages)
    {
      string message = prereqFailedMessages.Count > 1
                         ? I18N.ProgressPrerequisiteTestFailed(I18N.PrerequisiteMoreThanOnePrerequisiteFailedAndMore(prereqFailedMessages[0], prereqFailedMessages.Count-1))
                         : prereqFailedMessages[0];
      progressModel.ReportErrorMessage(message);
      progressLogger.LogError(I18N.ProgressLogPrerequisiteFailed);
      prereqFailedMessages.ForEach(x => progressLogger.LogError(x));
    }

    /// <summary>
    /// Calls Start up to 5 times, waiting after each call up to 60 polls of 500 ms, about 30
    /// seconds, for IsRunning. The worst case is about 150 seconds. The loop also ends as soon as
    /// the server reports starting or running, so Start is not called again while a start is in
    /// progress.
    /// </summary>
    private void StartFmApplicationServer()
    {
      int tries = 0;
      while (!applicationServer.IsStarting && !applicationServer.IsRunning)
      {
        tries++;
        progressModel.ReportProgressInSteps(5, I18N.ProgressAppserverStarting(tries, 5));
        progressLogger.LogProgress(I18N.ProgressLogStartingServer);
        applicationServer.Start();
        int t = 0;
        do
        {
          t++;
          Thread.Sleep(500);
        } while (t < 60 && !applicationServer.IsRunning);

        if (!applicationServer.IsRunning && tries >= 5)
        {
          break;
        }
      }
    }

    private void RaiseOnCanCancelEventLogListener(object sender, EventArgs e)
    {
      var handler = OnCanCancelChange;
      if (handler != null)
      {
        handler(this, e);
      }
    }

    /// <summary>
    /// Both Cancel and CanCancel reflect the event log listener's state.
    /// </summary>
    public void Cancel()
    {
      eventLogListener.Cancel();
    }

    public bool CanCancel
    {
      get { return this.eventLogListener.CanCancel; }
    }

    #endregion
  }
}
