/*
 * Backs the updater's status screen with bindable texts, visibilities and enable flags, and every
 * setter raises a change notification. RefreshRemoteUpdates is the main cycle. InitializeStatus
 * reads local state from the status model and runs the prerequisite checks on a BackgroundWorker,
 * then CheckForNewRemoteUpdates asks the server for a newer version on a second worker, and both
 * write their results back in completion handlers. Two counters shared by these workers decide
 * when the status text and the refresh button settle. The download, install, database-reduction
 * and extension actions run through the progress presenter, and a one-minute timer refreshes the
 * update timestamps.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using Microsoft.Win32.TaskScheduler;
using VALMEBEX.Update.Common;
using VALMEBEX.Update.Common.DataObjects;
using VALMEBEX.Update.Common.Framework;
using VALMEBEX.Update.Common.Framework.Models;
using VALMEBEX.Update.Common.UI.Framework;
using VALMEBEX.Update.UI.Presenters;
using VALMEBEX.Update.Import;
using VALMEBEX.Update.Prerequisites;
using VALMEBEX.Update.Utilities;

namespace VALMEBEX.Update.UI.ViewModel
{
    /// <summary>
    /// RaisePropertyChanged comes from ViewModelBase and takes a lambda that selects the property
    /// being announced.
    /// </summary>
    public class StatusViewModel : ViewModelBase<StatusViewModel>
    {
        private readonly IStatusModel statusModel;
        private readonly IBackgroundWorkStatistics backgroundWorkStatistics;
        private readonly IProgressPresenter progressPresenter;
        private readonly IProgressModel progressModel;
        private readonly IClock clock;
        private readonly ICheckPrerequisites prerequisites;
        private readonly IDatabaseDiskSpaceHandler databaseDiskSpaceHandler;
        private string fmCurrentVersionText;
        private string availableRemoteUpdateText;
        private string downloadAndInstallRemoteUpdateText;
        private string downloadRemoteUpdateText;
        private Visibility installLocalUpdateGroupVisibility;
        private string installLocalUpdateGroupText;
        private string installLocalUpdateText;
        private Visibility installLocalUpdateVisibility;
        private string mostRecentCheckForUpdatesText;
        private string mostRecentUpdateText;
        private string updatesAreCheckedText;
        private string statusText;
        /// <summary>
        /// Counts prerequisite runs started through StatusText and not yet finished. While it is
        /// above zero, the status text stays on the running-tests message.
        /// </summary>
        private int prerequsiteActiveRunners;

        private string fmCurrentVersion;
        private string availableUpdate;
        private string downloadedAndReadyToInstallVersion;
        /// <summary>
        /// Holds the update found by the last server lookup. RunUpdateProcess takes its URI from
        /// here, and a null value passes a null URI to the status model.
        /// </summary>
        private FmUpdateFileInfo remoteFile;
        private string localFilenameReadyToInstall;
        private string searchingOrNoUpdatesAvailableMessage;
        private bool canRefreshRemoteUpdates;
        /// <summary>
        /// Tracks the balance of CanRefreshRemoteUpdates writes: each false subtracts one and each
        /// true adds one. It sits below zero while any check or lookup that disabled refresh is
        /// still running.
        /// </summary>
        private int spinnerBusyReferenceCounter;
        private string serverOrIndexInaccessibleMessage;
        private bool canInstall;
        private bool canReduceDatabaseSize;
        private bool canCancel;

        public string FmCurrentVersionText
        {
            get { return fmCurrentVersionText; }
            set
            {
                fmCurrentVersionText = value;
                RaisePropertyChanged(x => x.FmCurrentVersionText);
            }
        }

        public string AvailableRemoteUpdateText
        {
            get { return availableRemoteUpdateText; }
            set
            {
                availableRemoteUpdateText = value;
                RaisePropertyChanged(x => x.AvailableRemoteUpdateText);
            }
        }

        public string DownloadAndInstallRemoteUpdateText
        {
            get { return downloadAndInstallRemoteUpdateText; }
            set
            {
                downloadAndInstallRemoteUpdateText = value;
                RaisePropertyChanged(x => x.DownloadAndInstallRemoteUpdateText);
            }
        }

        public string DownloadRemoteUpdateText
        {
            get { return downloadRemoteUpdateText; }
            set
            {
                downloadRemoteUpdateText = value;
                RaisePropertyChanged(x => x.DownloadRemoteUpdateText);
            }
        }

        public Visibility InstallLocalUpdateGroupVisibility
        {
            get { return installLocalUpdateGroupVisibility; }
            set
            {
                installLocalUpdateGroupVisibility = value;
                RaisePropertyChanged(x => x.InstallLocalUpdateGroupVisibility);
            }
        }

        public string InstallLocalUpdateGroupText
        {
            get { return installLocalUpdateGroupText; }
            set
            {
                installLocalUpdateGroupText = value;
                RaisePropertyChanged(x => x.InstallLocalUpdateGroupText);
            }
        }

        public string InstallLocalUpdateText
        {
            get { return installLocalUpdateText; }
            set
            {
                installLocalUpdateText = value;
                RaisePropertyChanged(x => x.InstallLocalUpdateText);
            }
        }

        public Visibility InstallLocalUpdateVisibility
        {
            get { return installLocalUpdateVisibility; }
            set
            {
                installLocalUpdateVisibility = value;
                RaisePropertyChanged(x => x.InstallLocalUpdateVisibility);
            }
        }

        public string MostRecentCheckForUpdatesText
        {
            get { return mostRecentCheckForUpdatesText; }
            set
            {
                mostRecentCheckForUpdatesText = value;
                RaisePropertyChanged(x => x.MostRecentCheckForUpdatesText);
            }
        }

        public string MostRecentUpdateText
        {
            get { return mostRecentUpdateText; }
            set
            {
                mostRecentUpdateText = value;
                RaisePropertyChanged(x => x.MostRecentUpdateText);
            }
        }

        public string UpdatesAreCheckedText
        {
            get { return updatesAreCheckedText; }
            set
            {
                updatesAreCheckedText = value;
                RaisePropertyChanged(x => x.UpdatesAreCheckedText);
            }
        }

        public string StatusText
        {
            get { return statusText; }
            set
            {
                // Setting the running-tests message counts a new run, and any other value counts
                // one run as finished. Example: two overlapping refreshes push the count to 2. The
                // first result drops it to 1, so the running-tests text is kept. Only the second
                // result, at 0, is shown.
                if (value == I18N.PrerequisiteRunningTests)
                {
                    PrerequsiteActiveRunners++;
                }
                else
                {
                    PrerequsiteActiveRunners--;
                }
                statusText = PrerequsiteActiveRunners == 0 ? value : I18N.PrerequisiteRunningTests;
                // Install is enabled only when the shown text is exactly the all-passed message.
                // It is therefore disabled while checks run and whenever a check reports a failure
                // or an error message.
                CanInstall = statusText == I18N.StatusStatusOk;
                RaisePropertyChanged(x => x.StatusText);
            }
        }

        public int PrerequsiteActiveRunners
        {
            get { return prerequsiteActiveRunners; }
            set
            {
                prerequsiteActiveRunners = value;
                RaisePropertyChanged(x => x.PrerequsiteActiveRunners);
            }
        }


        public string FmCurrentVersion
        {
            get { return fmCurrentVersion; }
            set
            {
                fmCurrentVersion = value;
                RaisePropertyChanged(x => x.FmCurrentVersion);
                // The display text is rebuilt from the raw version on every set, so bindings to
                // either property stay in step.
                FmCurrentVersionText = I18N.StatusFmCurrentVersion(FmCurrentVersion);
            }
        }

        public string AvailableUpdate
        {
            get { return availableUpdate; }
            set
            {
                availableUpdate = value;
                RaisePropertyChanged(x => x.AvailableUpdate);
                // A null or blank version leaves the three texts as they were. Callers clear
                // AvailableRemoteUpdateText themselves, as CheckForNewRemoteUpdates does before
                // and after its lookup.
                if (!string.IsNullOrWhiteSpace(availableUpdate))
                {
                    AvailableRemoteUpdateText = I18N.StatusVersionAvailableForDownload(availableUpdate);
                    DownloadAndInstallRemoteUpdateText = I18N.StatusDownloadAndInstallVersion(availableUpdate);
                    DownloadRemoteUpdateText = I18N.StatusDownloadVersion(availableUpdate);
                }
            }
        }

        public string DownloadedAndReadyToInstallVersion
        {
            get { return downloadedAndReadyToInstallVersion; }
            set
            {
                downloadedAndReadyToInstallVersion = value;
                RaisePropertyChanged(x => x.DownloadedAndReadyToInstallVersion);
                // A null or blank version hides the whole local-install group. Hidden keeps the
                // group's layout space, unlike Collapsed.
                if (string.IsNullOrWhiteSpace(downloadedAndReadyToInstallVersion))
                {
                    InstallLocalUpdateGroupVisibility = Visibility.Hidden;
                }
                else
                {
                    InstallLocalUpdateGroupVisibility = Visibility.Visible;
                    InstallLocalUpdateGroupText = I18N.StatusVersionDownloadButNotInstalled(downloadedAndReadyToInstallVersion);
                    InstallLocalUpdateText = I18N.StatusInstallVersion(downloadedAndReadyToInstallVersion);
                }
            }
        }

        public FmUpdateFileInfo RemoteFile
        {
            get { return remoteFile; }
            set
            {
                remoteFile = value;
                RaisePropertyChanged(x => x.RemoteFile);
            }
        }

        public string LocalFilenameReadyToInstall
        {
            get { return localFilenameReadyToInstall; }
            set
            {
                localFilenameReadyToInstall = value;
                RaisePropertyChanged(x => x.LocalFilenameReadyToInstall);
            }
        }

        public string SearchingOrNoUpdatesAvailableMessage
        {
            get { return searchingOrNoUpdatesAvailableMessage; }
            set
            {
                searchingOrNoUpdatesAvailableMessage = value;
                RaisePropertyChanged(x => x.SearchingOrNoUpdatesAvailableMessage);
            }
        }

        public bool CanRefreshRemoteUpdates
        {
            get { return canRefreshRemoteUpdates; }
            set
            {
                // Enabling counts up and disabling counts down, and refresh becomes possible only
                // when the count is back at exactly zero. Example: InitializeStatus and
                // CheckForNewRemoteUpdates each set false, giving -2. The first completion sets
                // true, reaching -1, so refresh stays off. The second reaches 0 and turns it on.
                if (value)
                {
                    SpinnerBusyReferenceCounter++;
                }
                else
                {
                    SpinnerBusyReferenceCounter--;
                }

                canRefreshRemoteUpdates = value && SpinnerBusyReferenceCounter == 0;
                RaisePropertyChanged(x => x.CanRefreshRemoteUpdates);
            }
        }

        public int SpinnerBusyReferenceCounter
        {
            get { return spinnerBusyReferenceCounter; }
            set
            {
                spinnerBusyReferenceCounter = value;
                RaisePropertyChanged(x => x.SpinnerBusyReferenceCounter);
            }
        }

        public string ServerOrIndexInaccessibleMessage
        {
            get { return serverOrIndexInaccessibleMessage; }
            set
            {
                serverOrIndexInaccessibleMessage = value;
                RaisePropertyChanged(x => x.ServerOrIndexInaccessibleMessage);
            }
        }

        public bool CanInstall
        {
            get { return canInstall; }
            set
            {
                canInstall = value;
                RaisePropertyChanged(x => x.CanInstall);
            }
        }

        public bool CanReduceDatabaseSize
        {
            get { return canReduceDatabaseSize; }
            set
            {
                canReduceDatabaseSize = value;
                RaisePropertyChanged(x => x.CanReduceDatabaseSize);
            }
        }

        /// <summary>
        /// The getter reads the status model's current value each time it is called.
        /// </summary>
        public bool CanCancel { get { return statusModel.CanCancel; } set { canCancel = value; } }

        public StatusViewModel(IStatusModel statusModel, IBackgroundWorkStatistics backgroundWorkStatistics, IProgressPresenter progressPresenter, IProgressModel progressModel, IClock clock, ICheckPrerequisites prerequisites, IDatabaseDiskSpaceHandler databaseDiskSpaceHandler)
        {
            this.statusModel = statusModel;
            this.backgroundWorkStatistics = backgroundWorkStatistics;
            this.progressPresenter = progressPresenter;
            this.progressModel = progressModel;
            this.clock = clock;
            this.prerequisites = prerequisites;
            this.databaseDiskSpaceHandler = databaseDiskSpaceHandler;

            // Setup event reactions
            // Toggles cancel button when statusModel toggles from ready to not ready and vice versa
            progressModel.UpdateVersion = AvailableUpdate;
            // Both handlers forward their work to the UI thread through DispatcherHelper before
            // they touch ProgressViewModel.
            progressModel.ProgressChanged += ReportProgressChange;
            statusModel.OnCanCancelChange += OnCanCancelChangeFromEventLogListener;
        }

        public void Initialize()
        {
            // Registered on every visit, since leaving the screen unregisters it.
            ProgressViewModel.RegisterCancelHandler(CancelUpdate);

            // System.Timers.Timer raises Elapsed on a thread-pool thread, so RefreshStats runs off
            // the UI thread every 60000 ms once Enabled is set.
            System.Timers.Timer aTimer = new System.Timers.Timer();
            aTimer.Elapsed += new System.Timers.ElapsedEventHandler(RefreshStats);
            // Set the Interval to 1 minute.
            aTimer.Interval = 60000;
            aTimer.Enabled = true;
        }

        private void RefreshStats(object sender, System.Timers.ElapsedEventArgs e)
        {
            // Comparing the update text before and after the read shows whether a newer successful
            // update has been recorded since the last tick. Only then is the full refresh, which
            // starts workers and changes bound state, sent to the UI thread.
            var mostRecentUpdateTextBefore = MostRecentUpdateText;
            DoRefreshStats();
            if (mostRecentUpdateTextBefore != MostRecentUpdateText)
            {
                DispatcherHelper.ExecuteOnUiThread(RefreshRemoteUpdates);
            }
        }


        private void DoRefreshStats()
        {
           // Both timestamps come from the status model. A missing check time or a missing update
           // record shows the not-available text instead of a date.
           var mostRecentCheck = statusModel.GetMostRecentCheckForUpdate();
            var mostRecentUpdate = statusModel.GetMostRecentUpdateTime();
            MostRecentCheckForUpdatesText = mostRecentCheck.HasValue ? SetDateAndTimeMessage(mostRecentCheck.Value) : I18N.StatusNotAvailable;
            MostRecentUpdateText = mostRecentUpdate != null ? I18N.StatusLatestSuccessfulUpdateInfo(SetDateAndTimeMessage(mostRecentUpdate.UpdatedOn), mostRecentUpdate.UpdatedToVersion.ToString(3)) : I18N.StatusNotAvailable;
        }

        private void InitializeStatus()
        {
            FmCurrentVersion = statusModel.GetCurrentFmVersion();
            var updatedVersionReadyToInstall = statusModel.GetDownloadedUpdateVersion();

            // A null downloaded update clears both the version, which hides the install group, and
            // the local file name.
            DownloadedAndReadyToInstallVersion = updatedVersionReadyToInstall != null ? updatedVersionReadyToInstall.PrintVersion : null;
            LocalFilenameReadyToInstall = updatedVersionReadyToInstall != null ? updatedVersionReadyToInstall.RemoteFileInfo.Filename : null;
            // Clears the remembered server version without touching its texts;
            // CheckForNewRemoteUpdates fills it again.
            AvailableUpdate = null;
            DoRefreshStats();

            var schedule = statusModel.GetUpdateCheckSchedule();
            var updateModeDescription = statusModel.GetUpdateModeDescription();
            // Shown only when a schedule exists and the mode description is not blank. The
            // scheduled day is converted from the task scheduler's day enum to DayOfWeek for
            // translation, and the time prints as two-digit hours and minutes, such as 07:30.
            UpdatesAreCheckedText = schedule != null && !string.IsNullOrWhiteSpace(updateModeDescription) ? I18N.StatusScheduleTime(GetTranslatedDaysOfTheWeek(ConvertToAndFromDayOfWeek<DaysOfTheWeek, DayOfWeek>(schedule.UpdateDay)), schedule.UpdateTime.ToString(@"hh\:mm"), updateModeDescription) : I18N.StatusNoScheduleIsSet;

            // Disabling refresh and setting the running-tests text each open a count. The
            // completion handler below closes both by setting the result text and setting refresh
            // to true.
            CanRefreshRemoteUpdates = false;
            StatusText = I18N.PrerequisiteRunningTests;
            var bgWorker = new BackgroundWorker { WorkerReportsProgress = true };
            bgWorker.DoWork += (d,e) =>
            {
                // Runs on a worker thread; the result is shown when it completes.
                e.Result = CheckUpdaterStatus();
            };
            bgWorker.RunWorkerCompleted += (d,e) =>
            {
                // On the UI thread, the setter decrements the runner count that setting the
                // running-tests text above incremented; checks that threw show their error.
                StatusText = e.Error != null ? e.Error.Message : (string)e.Result;
                CanRefreshRemoteUpdates = true;
                // Queried after the checks finish, so the reduce-database option is re-evaluated
                // on every refresh.
                CanReduceDatabaseSize = databaseDiskSpaceHandler.MayTryToReduceDatabaseSize();
            };
            bgWorker.RunWorkerAsync();
        }

        public void ReduceDatabaseSize()
        {
            // The completion callback reruns the full refresh, so the status, the reduce option
            // and the available updates reflect the reduced database.
            progressPresenter.ShowProgressDialogAndRunAsync(I18N.StatusReduceDatabaseSize, true,
                () =>
                { databaseDiskSpaceHandler.ReduceDatabaseSize(); }, RefreshRemoteUpdates);
        }

        internal void CheckForNewRemoteUpdates()
        {
            // Pairs with the true set at the end of the completion handler. Both workers of a
            // refresh must finish before the button comes back.
            CanRefreshRemoteUpdates = false;
            ServerOrIndexInaccessibleMessage = AvailableRemoteUpdateText = string.Empty;
            SearchingOrNoUpdatesAvailableMessage = I18N.StatusLookingForUpdatesInServer;
            // Captured by both lambdas: it is written on the worker thread and read in the
            // completion handler, which runs after DoWork has returned. If the lookup throws, it
            // stays null, and only the inaccessible-server message is shown.
            IFmNewVersionLookupResult updateVersion = null;
            var bgWorker = new BackgroundWorker { WorkerReportsProgress = true };
            bgWorker.DoWork += (d, e) =>
                {
                    updateVersion = statusModel.GetUpdateVersion();
                };
            bgWorker.RunWorkerCompleted += (d, e) =>
                {
                    // Clears all three messages before deciding which one applies, so text from
                    // the searching phase or an earlier lookup does not linger.
                    ServerOrIndexInaccessibleMessage = SearchingOrNoUpdatesAvailableMessage = AvailableRemoteUpdateText = string.Empty;
                    // A lookup that threw is shown as an inaccessible server.
                    if (e.Error != null)
                    {
                        ServerOrIndexInaccessibleMessage = I18N.StatusIndexFileInaccessible;
                    }
                    if (updateVersion != null)
                    {
                        switch (updateVersion.Result)
                        {
                            case RemoteFileStatus.NoNewVersionAvailable:
                                AvailableUpdate = null;
                                RemoteFile = null;
                                SearchingOrNoUpdatesAvailableMessage = I18N.StatusThereAreNoUpdatesToDownload;
                                break;
                            case RemoteFileStatus.NewVersionAvailable:
                                AvailableUpdate = updateVersion.NewerUpdate.PrintVersion;
                                RemoteFile = updateVersion.NewerUpdate;
                                break;
                            case RemoteFileStatus.ErrorWhileRetrievingVersion:
                                ServerOrIndexInaccessibleMessage = I18N.StatusIndexFileInaccessible;
                                break;
                        }
                        // The last-check time is stored and shown only when the server answered,
                        // whether or not a newer version exists. A failed retrieval keeps the
                        // previous time.
                        if (updateVersion.Result != RemoteFileStatus.ErrorWhileRetrievingVersion)
                        {
                            var lastCheckTime = statusModel.SetLastCheckTime();
                            MostRecentCheckForUpdatesText = SetDateAndTimeMessage(lastCheckTime);
                        }
                    }
                    CanRefreshRemoteUpdates = true;
                };
            bgWorker.RunWorkerAsync();
        }

        private string SetDateAndTimeMessage(DateTime time)
        {

            // Picks the shortest readable form. Today gives the today word with the time. Dates
            // from seven days back up to today give the translated weekday name. Older dates give
            // day, month and two-digit year in dd.MM.yy form. Example: on a Wednesday, a time from
            // Monday shows the translated Monday, while a time eight days back shows its dd.MM.yy
            // date.
            if (time.Date == clock.Today)
            {
                return I18N.StatusDateAndTime(I18N.CommonToday, time.TimeOfDay.ToString(@"hh\:mm"));
            }
            // A date exactly seven days back falls on the same weekday as today and still gets the
            // weekday name.
            if (clock.Today.AddDays(-7) <= time.Date)
            {
                return I18N.StatusDateAndTime(GetTranslatedDaysOfTheWeek(ConvertToAndFromDayOfWeek<DaysOfTheWeek, DayOfWeek>(time.DayOfWeek)), time.TimeOfDay.ToString(@"hh\:mm"));
            }
            return I18N.StatusDateAndTime(time.ToString("dd.MM.yy"), time.TimeOfDay.ToString(@"hh\:mm"));
        }

        private string CheckUpdaterStatus()
        {
            // A null report from the prerequisite check means nothing failed and maps to the
            // all-passed text, which then enables installing through the StatusText setter.
            // Otherwise the failure text is returned and shown as the status.
            return prerequisites.CheckWithFailureReportlet(2, true, new[] { FilterTag.ExcludeFromUi }) ?? I18N.StatusStatusOk;}

        private void RunUpdateProcess(string title, UpdaterAction updaterAction)
        {
            // The background-job scope is disposed both when the update call returns and when it
            // throws.
            using (backgroundWorkStatistics.NewBackgroundJob(title))
            {
                // With no server update selected, a null URI is passed. InstallLocalUpdate reaches
                // this path, for example, after a lookup found no newer version.
                var updateResult = statusModel.StartUpdate(RemoteFile == null ? null : RemoteFile.RemoteFileInfo.Uri, updaterAction);
                // A failed download is reported as a progress line through the same handler that
                // serves progress events, with a null sender.
                if(updateResult.Item1 == DownloadResult.DownloadFailed)
                {
                    ReportProgressChange(null, new ProgressReportInfo(null, I18N.ProgressDownloadFailed, false));
                }
            }
        }

        private void RunExtensionsProcess()
        {
            // Extension runs are wrapped in a background-job scope in the same way as update runs,
            // under their own title.
            using (backgroundWorkStatistics.NewBackgroundJob(I18N.ProgressRunExtensionsTitle))
            {
                statusModel.RunExtensions();
            }
        }

        private void OnCanCancelChangeFromEventLogListener(object sender, EventArgs e)
        {
            // The status model's event is forwarded to the UI thread, where the progress dialog's
            // cancel option follows the model's current value.
            DispatcherHelper.ExecuteOnUiThread(()=> ProgressViewModel.SetCanCancel(statusModel.CanCancel));
        }

        private void CancelUpdate()
        {
            statusModel.Cancel();
        }

        private void ReportProgressChange(object sender, EventArgs pri)
        {
            // Expects ProgressReportInfo arguments. It reads the three values here and passes them
            // to ProgressViewModel.ReportProgress on the UI thread, with the sub text first.
            string mainText = ((ProgressReportInfo)pri).MainText;
            string subText = ((ProgressReportInfo)pri).SubText;
            bool replaceLast = ((ProgressReportInfo)pri).ReplaceLast;
            DispatcherHelper.ExecuteOnUiThread(() => ProgressViewModel.ReportProgress(subText, mainText, replaceLast));
        }


        public void DownloadAndInstallRemoteUpdate()
        {
            // Each update action passes RefreshRemoteUpdates as its completion callback, so the
            // screen reloads version, download, schedule and prerequisite state after the work
            // ends.
            progressPresenter.ShowProgressDialogAndRunAsync(I18N.StatusDownloadRemoteAndInstallInProgress, true, () 
                => RunUpdateProcess(I18N.StatusDownloadRemoteAndInstallInProgress, UpdaterAction.DownloadAndInstall), RefreshRemoteUpdates);
        }

        public void DownloadRemoteUpdate()
        {
            progressPresenter.ShowProgressDialogAndRunAsync(I18N.StatusDownloadRemoteInProgress, true, ()
                => RunUpdateProcess(I18N.StatusDownloadRemoteInProgress, UpdaterAction.DownloadOnly), RefreshRemoteUpdates);
        }

        public void InstallLocalUpdate()
        {
            progressPresenter.ShowProgressDialogAndRunAsync(I18N.StatusInstallInProgress, true, () 
                => RunUpdateProcess(I18N.StatusInstallInProgress, UpdaterAction.InstallOnly), RefreshRemoteUpdates);
        }

        public void RefreshRemoteUpdates()
        {
            // Both calls start their workers at once, and the workers complete independently. The
            // shared refresh counter keeps the button off until both have finished.
            InitializeStatus();
            CheckForNewRemoteUpdates();
        }

        public void RunExtensions()
        {
            // No completion callback is given, so the status screen is not refreshed after
            // extensions run.
            progressPresenter.ShowProgressDialogAndRunAsync(I18N.ProgressInstallingExtensions, true, RunExtensionsProcess, null);
        }

        public void UnregisterEventHandlers()
        {
            // Counterpart of the cancel-handler registration in Initialize. Call it when the
            // screen is closed so CancelUpdate is no longer invoked for this instance.
            ProgressViewModel.UnregisterCancelHandler(CancelUpdate);
        }
    }
}
