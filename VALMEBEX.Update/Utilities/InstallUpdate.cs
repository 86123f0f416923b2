/*
 * Installs an update from a folder holding Client and Server subfolders: first into every valid
 * client folder, then into the application server folder. Each target is backed up through
 * IDirectoryBackupManager and then verified. Backed-up client folders are collected, so a client
 * failure restores only those. A server failure restores the server folder and then all valid
 * client folders. The result is Installed, RolledBack when the rollback succeeded, or Failed when
 * a restore throws or a check outside the two phases fails.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using VALMEBEX.Update.Common.DataObjects;
using VALMEBEX.Update.Common.Exceptions;
using VALMEBEX.Update.Common.Framework.Logging;
using VALMEBEX.Update.Common.Utilities;
using VALMEBEX.Update.Exceptions;
using VALMEBEX.Update.Repositories;
using I18N = VALMEBEX.Update.Common.Framework.I18N.I18NProperties;

namespace VALMEBEX.Update.Utilities
{
    public class InstallUpdate : IInstallUpdate
    {
        #region Declarations

        /// <summary>
        /// Subfolders expected under the update path; Client is installed into each client folder
        /// and Server into the application server folder.
        /// </summary>
        private const string ClientDirectory = "Client";
        private const string AppServerDirectory = "Server";

        private readonly IFmClientFolderRepository clientFolderRepository;
        private readonly IApplicationServer applicationServer;
        private readonly IDirectory directory;
        private readonly IDirectoryBackupManager directoryBackup;
        private readonly ILog log;
        private readonly IRestoreClientFiles restoreClientFiles;
        private readonly IRestoreAppserverFiles restoreAppserverFiles;
        private readonly IPath path;
        private readonly IProgressLogger progressLog;
        private readonly IUpdaterSystemConfigurationRepository systemConfigurationRepository;
        private readonly IExeFileUnlocker unlocker;

        #endregion

        #region Constructor

        public InstallUpdate(IFmClientFolderRepository clientFolderRepository, IApplicationServer applicationServer, IDirectory directory,
            IDirectoryBackupManager directoryBackup, ILog log, IRestoreClientFiles restoreClientFiles,
            IRestoreAppserverFiles restoreAppserverFiles, IPath path, IProgressLogger progressLog,
            IUpdaterSystemConfigurationRepository systemConfigurationRepository, IExeFileUnlocker unlocker)
        {
            this.clientFolderRepository = clientFolderRepository;
            this.applicationServer = applicationServer;
            this.directory = directory;
            this.directoryBackup = directoryBackup;
            this.log = log;
            this.restoreClientFiles = restoreClientFiles;
            this.restoreAppserverFiles = restoreAppserverFiles;
            this.path = path;
            this.progressLog = progressLog;
            this.systemConfigurationRepository = systemConfigurationRepository;
            this.unlocker = unlocker;
        }

        #endregion

        private static VALMEBEX.Update.Common.Framework.I18N.I18NProperties I18N
        {
            get { return VALMEBEX.Update.Common.Framework.I18N.I18NProperties.Instance; }
        }

        #region Methods

        public InstallResult Install(string updatePath)
        {
            try
            {
                // These three checks throw before any backup, so a missing update folder or
                // subfolder reaches the outer catch and yields Failed with nothing to roll back.
                if(!directory.Exists(updatePath))
                    throw new DirectoryNotFoundException(updatePath);

                var clientFile = path.Combine(updatePath, ClientDirectory);
                var appFile = path.Combine(updatePath, AppServerDirectory);

                if(!directory.Exists(clientFile))
                    throw new DirectoryNotFoundException(clientFile);

                if(!directory.Exists(appFile))
                    throw new DirectoryNotFoundException(appFile);

                // backedUpList gathers the client folders whose Backup call returned, and
                // clientFolderName holds the folder being processed, so the catch can tell
                // finished folders from the one that failed.
                var backedUpList = new List<FmClientFolderInfo>();
                string clientFolderName = null;
                try
                {
                    foreach(var item in clientFolderRepository.GetFmClientFolders().Where(x => x.IsValid))
                    {
                        clientFolderName = item.FolderName;
                        if(!directory.Exists(clientFolderName))
                            throw new DirectoryNotFoundException(clientFolderName);

                        // Frees running client executables before files are replaced, when
                        // configuration asks for it.
                        CloseConnectionsToClientExe();

                        //backup
                        directoryBackup.Backup(clientFile, clientFolderName);

                        // Added before Verify, so a folder whose backup completed but failed
                        // verification is still restored in the catch.
                        backedUpList.Add(item);

                        //verify
                        if(!directoryBackup.Verify(clientFile, clientFolderName, path.Combine(clientFolderName, "backup")))
                            throw new DirectoryBackupVerificationException(clientFile, clientFolderName);
                    }
                }
                catch(Exception clientEx)
                {
                    // Any client-phase exception stops the loop, including a failed verify or a
                    // missing folder; later folders are left untouched and the server phase is
                    // skipped.
                    log.TraceException(new ClientUpdateFailed(clientEx));
                    progressLog.LogError(I18N.ProgressLogClientUpdateFailed(clientEx.Message));

                    // Restore partial backup
                    if(clientEx is TruncateDirectoryException || clientEx is UnauthorizedAccessException)
                    {
                        // After a truncation or access failure, the folder in progress gets its
                        // missing files back from its backup; clientFolderName is still null only
                        // if the failure came before the first folder, for example from
                        // GetFmClientFolders.
                        if(!string.IsNullOrWhiteSpace(clientFolderName))
                        {
                            progressLog.LogError(I18N.ProgressLogTruncateFolderError(clientFolderName));
                            try
                            {
                                restoreClientFiles.RestoreMissingClientFilesInFolder(clientFolderName);
                                progressLog.LogProgress(I18N.ProgressLogClientPartialRestoreSuccess(clientFolderName));
                            }
                            catch(Exception ex)
                            {
                                progressLog.LogError(I18N.ProgressLogClientPartialRestoreError(clientFolderName, ex.Message));
                                log.TraceException(new ClientPartialRestoreError(ex));
                                // A failed partial restore returns at once, so completed backups
                                // are not restored either.
                                return InstallResult.Failed;
                            }
                        }
                    }

                    // Restore completed backups
                    if(backedUpList.Count > 0)
                    {
                        try
                        {
                            // Restores every folder whose Backup call completed, which can include
                            // the folder that was just partially restored.
                            restoreClientFiles.RestoreClientFolders(backedUpList);
                            progressLog.LogProgress(I18N.ProgressLogClientRestoreSuccess);
                        }
                        catch(Exception ex)
                        {
                            progressLog.LogError(I18N.ProgressLogClientRestoreError(ex.Message));
                            log.TraceException(new ClientRestoreError(ex));
                            return InstallResult.Failed;
                        }
                    }

                    // RolledBack here means the client folders were restored and the server folder
                    // was never touched.
                    return InstallResult.RolledBack;
                }

                string appserverFolder = null;
                try
                {
                    // appserverFolder stays null if this lookup throws, and that case falls to the
                    // whole-folder restore branch.
                    appserverFolder = applicationServer.GetApplicationServerFolder();

                    if(!directory.Exists(appserverFolder))
                        throw new DirectoryNotFoundException(appserverFolder);

                    directoryBackup.Backup(appFile, appserverFolder);

                    // The third argument is the server folder's backup subfolder, the same
                    // location RestoreAppserverFiles later restores from.
                    if(!directoryBackup.Verify(appFile, appserverFolder, path.Combine(appserverFolder, "backup")))
                        throw new DirectoryBackupVerificationException(appFile, appserverFolder);
                }
                catch(Exception appserverEx)
                {
                    log.TraceException(new ServerUpdateFailed(appserverEx));
                    progressLog.LogError(I18N.ProgressLogAppserverUpdateFailed(appserverEx.Message));

                    // Restore partial backup
                    if(appserverEx is TruncateDirectoryException)
                    {
                        // After a truncation failure only missing files are copied back; unlike
                        // the whole-folder branch, no success message is written to the progress
                        // log.
                        progressLog.LogError(I18N.ProgressLogTruncateFolderError(appserverFolder));
                        try
                        {
                            restoreAppserverFiles.RestoreMissingFilesInAppserverFolder();
                        }
                        catch(Exception ex)
                        {
                            progressLog.LogError(I18N.ProgressLogAppserverPartialRestoreError(appserverFolder, ex));
                            log.TraceException(new AppserverPartialRestoreError(appserverFolder, ex));
                            return InstallResult.Failed;
                        }
                    }
                    else
                    {
                        // Restore whole backup
                        try
                        {
                            // Any other failure replaces the whole server folder from its backup.
                            restoreAppserverFiles.RestoreAppserverFolder();
                            progressLog.LogProgress(I18N.ProgressLogAppserverRestoreSuccess);
                        }
                        catch(Exception ex)
                        {
                            progressLog.LogError(I18N.ProgressLogAppserverRestoreFailure(ex.Message));
                            log.TraceException(new AppserverRestoreFailure(ex));
                            return InstallResult.Failed;
                        }
                    }

                    // Restore client
                    try
                    {
                        // The client phase had already completed, so all valid client folders are
                        // restored too, read again from the repository rather than from
                        // backedUpList.
                        restoreClientFiles.RestoreAllClientFolders();
                        progressLog.LogProgress(I18N.ProgressLogClientRestoreSuccess);
                    }
                    catch(Exception ex)
                    {
                        progressLog.LogError(I18N.ProgressLogClientRestoreError(ex.Message));
                        log.TraceException(new ClientRestoreError(ex));
                        return InstallResult.Failed;
                    }

                    return InstallResult.RolledBack;
                }

                // Reached only when every client folder and the server folder were backed up and
                // verified without an exception.
                return InstallResult.Installed;
            }
            catch(Exception ex)
            {
                // Catches failures outside the two phases, including the path checks and any
                // exception thrown by the logging or restore calls inside the phase handlers.
                log.TraceException(new InstallUpdateFailed(ex));
                progressLog.LogError(I18N.ProgressLogInstallUpdateError(ex.Message));
                return InstallResult.Failed;
            }
        }

        private void CloseConnectionsToClientExe()
        {
            // Configuration is read on every call, and when ShouldDisconnectClients is set every
            // valid client folder is unlocked, not only the current one; Install calls this once
            // per folder, so with three folders the unlocking runs three times.
            if(systemConfigurationRepository.Read().ShouldDisconnectClients)
                foreach(var folder in clientFolderRepository.GetFmClientFolders().Where(folder => folder.IsValid))
                    unlocker.UnlockPath(folder.FolderName);
        }

        #endregion
    }
}
