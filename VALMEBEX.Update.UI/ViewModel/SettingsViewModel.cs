/*
 * Holds the state of the settings screen and passes edits to the settings model. The constructor
 * fills three fixed choice lists. Initialize loads the stored values with the loading flag set, so
 * the setters that save on change only raise notifications. After loading, the schedule and the
 * disconnect option are saved from their setters. The folders are saved only by the explicit
 * actions: validating the backup folder, browsing for the download folder, and adding or removing
 * a client folder. Those actions then recheck the prerequisites in the background.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using VALMEBEX.Update.Common.DataObjects;
using VALMEBEX.Update.Common.Framework;
using VALMEBEX.Update.Common.Framework.Models;
using VALMEBEX.Update.Common.UI.Framework;
using Forms = System.Windows.Forms;

namespace VALMEBEX.Update.UI.ViewModel
{
    /// <summary>
    /// Settings screen state. Each change is saved through the settings model as soon as it is
    /// made; nothing is saved while Initialize loads the stored values.
    /// </summary>
    public class SettingsViewModel : ViewModelBase<SettingsViewModel>
    {
        private readonly ISettingsModel settingsModel;

        /// <summary>
        /// While this is true, the setters of UpdateMode, UpdateDay, UpdateTime and
        /// ShouldDisconnectClients skip saving, so loaded values are not written back.
        /// </summary>
        private bool loading;
        private UpdateMode updateMode;
        private DayOfWeek? updateDay;
        private TimeSpan? updateTime;
        private string fmDatabaseBackupFolder;
        private string fmDatabaseBackupFolderStatus;
        private string downloadFolder;
        private string fmAppServerFolder;
        private ObservableCollection<FmClientFolderInfo> fmClientFolders;
        private FmClientFolderInfo selectedFmClientFolder;
        private string prerequisitesStatusText;
        private bool shouldDisconnectClients;

        public SettingsViewModel(ISettingsModel settingsModel)
        {
            this.settingsModel = settingsModel;
            // Sets the display order of the modes and pairs each mode with its localised text, so
            // a list can bind to Key and show Value.
            UpdateModes = new[] { UpdateMode.Disabled, UpdateMode.DownloadOnly, UpdateMode.DownloadAndInstall }
                .Select(x => new KeyValuePair<UpdateMode, string>(x, UpdateModeText(x))).ToList();
            // The week starts on Monday here, not in the Sunday-first order of DayOfWeek.
            UpdateDays = new List<KeyValuePair<DayOfWeek, string>>
            {
                new KeyValuePair<DayOfWeek, string>(DayOfWeek.Monday, I18N.UiMonday),
                new KeyValuePair<DayOfWeek, string>(DayOfWeek.Tuesday, I18N.UiTuesday),
                new KeyValuePair<DayOfWeek, string>(DayOfWeek.Wednesday, I18N.UiWednesday),
                new KeyValuePair<DayOfWeek, string>(DayOfWeek.Thursday, I18N.UiThursday),
                new KeyValuePair<DayOfWeek, string>(DayOfWeek.Friday, I18N.UiFriday),
                new KeyValuePair<DayOfWeek, string>(DayOfWeek.Saturday, I18N.UiSaturday),
                new KeyValuePair<DayOfWeek, string>(DayOfWeek.Sunday, I18N.UiSunday)
            };
            // Offers one entry per whole hour, 0 to 23. For example, 13 becomes TimeSpan 13:00
            // shown as "13:00"; no minutes can be picked.
            UpdateTimes = Enumerable.Range(0, 24).Select(x => TimeSpan.FromHours(x))
                .Select(x => new KeyValuePair<TimeSpan, string>(x, x.ToString(@"hh\:mm"))).ToList();
        }

        public IList<KeyValuePair<UpdateMode, string>> UpdateModes { get; private set; }
        public IList<KeyValuePair<DayOfWeek, string>> UpdateDays { get; private set; }
        public IList<KeyValuePair<TimeSpan, string>> UpdateTimes { get; private set; }

        /// <summary>
        /// Saved on change. Disabling updates removes the scheduled task; enabling them again
        /// recreates it from the chosen day and time.
        /// </summary>
        public UpdateMode UpdateMode
        {
            get { return updateMode; }
            set
            {
                updateMode = value;
                RaisePropertyChanged(x => x.UpdateMode);
                // CanChangeSchedule depends on the mode, so it has to be reported here too.
                RaisePropertyChanged(x => x.CanChangeSchedule);
                // The notifications above still run while loading, so the screen shows the loaded
                // mode without it being saved back.
                if (loading) return;
                settingsModel.SaveUpdateMode(value);
                if (value == UpdateMode.Disabled)
                {
                    settingsModel.RemoveSchedule();
                }
                else
                {
                    // SaveSchedule does nothing unless a day and a time are both set. Enabling
                    // updates with either one missing therefore creates no task until the user
                    // picks both.
                    SaveSchedule();
                }
            }
        }

        public bool CanChangeSchedule
        {
            get { return updateMode != UpdateMode.Disabled; }
        }

        public DayOfWeek? UpdateDay
        {
            get { return updateDay; }
            set
            {
                updateDay = value;
                RaisePropertyChanged(x => x.UpdateDay);
                // A change of day or time saves the whole schedule, under the same conditions
                // SaveSchedule checks.
                if (!loading) SaveSchedule();
            }
        }

        public TimeSpan? UpdateTime
        {
            get { return updateTime; }
            set
            {
                updateTime = value;
                RaisePropertyChanged(x => x.UpdateTime);
                if (!loading) SaveSchedule();
            }
        }

        public string FmDatabaseBackupFolder
        {
            get { return fmDatabaseBackupFolder; }
            set
            {
                // Unlike the schedule, this is not saved on change. Only
                // ValidateOrGetFmDbBackupFolder stores it, after validation.
                fmDatabaseBackupFolder = value;
                RaisePropertyChanged(x => x.FmDatabaseBackupFolder);
            }
        }

        /// <summary>
        /// The outcome of the last validation: empty when the folder is valid.
        /// </summary>
        public string FmDatabaseBackupFolderStatus
        {
            get { return fmDatabaseBackupFolderStatus; }
            set
            {
                fmDatabaseBackupFolderStatus = value;
                RaisePropertyChanged(x => x.FmDatabaseBackupFolderStatus);
            }
        }

        public string DownloadFolder
        {
            get { return downloadFolder; }
            set
            {
                // Not saved here; ChangeDownloadFolder saves the folder before it assigns this
                // property.
                downloadFolder = value;
                RaisePropertyChanged(x => x.DownloadFolder);
            }
        }

        public string FmAppServerFolder
        {
            get { return fmAppServerFolder; }
            set
            {
                fmAppServerFolder = value;
                RaisePropertyChanged(x => x.FmAppServerFolder);
            }
        }

        public ObservableCollection<FmClientFolderInfo> FmClientFolders
        {
            get { return fmClientFolders; }
            set
            {
                fmClientFolders = value;
                RaisePropertyChanged(x => x.FmClientFolders);
            }
        }

        public FmClientFolderInfo SelectedFmClientFolder
        {
            get { return selectedFmClientFolder; }
            set
            {
                selectedFmClientFolder = value;
                RaisePropertyChanged(x => x.SelectedFmClientFolder);
                RaisePropertyChanged(x => x.CanRemoveClientFolder);
            }
        }

        public bool CanRemoveClientFolder
        {
            get { return selectedFmClientFolder != null; }
        }

        public string PrerequisitesStatusText
        {
            get { return prerequisitesStatusText; }
            set
            {
                prerequisitesStatusText = value;
                RaisePropertyChanged(x => x.PrerequisitesStatusText);
            }
        }

        public bool ShouldDisconnectClients
        {
            get { return shouldDisconnectClients; }
            set
            {
                shouldDisconnectClients = value;
                RaisePropertyChanged(x => x.ShouldDisconnectClients);
                if (!loading) settingsModel.SaveShouldDisconnectClients(value);
            }
        }

        /// <summary>
        /// Loads the stored settings on every visit, then checks the prerequisites in the
        /// background.
        /// </summary>
        public void Initialize()
        {
            loading = true;
            try
            {
                UpdateMode = settingsModel.GetUpdateMode();
                var schedule = settingsModel.GetCurrentScheduleInfo();
                // A missing schedule leaves both day and time empty, which keeps SaveSchedule from
                // saving until the user chooses both.
                UpdateDay = schedule != null ? schedule.UpdateDay : (DayOfWeek?)null;
                UpdateTime = schedule != null ? schedule.UpdateTime : (TimeSpan?)null;
                FmDatabaseBackupFolder = settingsModel.GetFmDatabaseBackupFolder();
                // Clears a validation message left from an earlier visit.
                FmDatabaseBackupFolderStatus = null;
                DownloadFolder = settingsModel.GetDownloadFolder();
                FmAppServerFolder = settingsModel.GetFmApplicationServerFolder();
                // The stored folders are copied into a new collection, so that adding and removing
                // items updates the bound list.
                FmClientFolders = new ObservableCollection<FmClientFolderInfo>(settingsModel.GetFmClientFolders());
                SelectedFmClientFolder = null;
                ShouldDisconnectClients = settingsModel.ShouldDisconnectClients();
            }
            finally
            {
                // Runs even when a model call throws, so later edits are saved again.
                loading = false;
            }
            // Outside the try, so it runs after loading has ended and is skipped when loading
            // throws.
            CheckPrerequisites();
        }

        /// <summary>
        /// A blank folder is fetched from the FM configuration. A valid folder is saved; an
        /// invalid one is shown with its error and not saved.
        /// </summary>
        public void ValidateOrGetFmDbBackupFolder()
        {
            // Item1 is the folder, blank when none could be found. Item2 tells whether it is
            // valid. Item3 goes into the message for an invalid folder.
            var result = settingsModel.ValidateOrGetFmDbBackupFolder(FmDatabaseBackupFolder);
            if (string.IsNullOrWhiteSpace(result.Item1))
            {
                // The field keeps what the user typed, and nothing is saved.
                FmDatabaseBackupFolderStatus = I18N.SettingsNoFmDatabaseBackupFolderConfiguration;
                return;
            }
            // A blank entry is replaced by the folder taken from the FM configuration, even if
            // that folder then proves invalid.
            FmDatabaseBackupFolder = result.Item1;
            if (result.Item2)
            {
                settingsModel.SaveFmDataBaseBackupFolder(result.Item1);
                FmDatabaseBackupFolderStatus = null;
                // Prerequisites are rechecked only after a valid folder has been saved.
                CheckPrerequisites();
            }
            else
            {
                FmDatabaseBackupFolderStatus = I18N.SettingsFmDatabaseBackupFolderInvalid(result.Item1, result.Item3);
            }
        }

        public void ChangeDownloadFolder()
        {
            var folder = BrowseForFolder(DownloadFolder);
            if (folder != null)
            {
                // Saved before the property is set. A cancelled dialog returns null and changes
                // neither.
                settingsModel.SaveDownloadFolder(folder);
                DownloadFolder = folder;
            }
        }

        /// <summary>
        /// The folder is stored even when it is invalid; the list shows why.
        /// </summary>
        public void AddClientFolder()
        {
            var folder = BrowseForFolder(null);
            if (folder != null)
            {
                // The model returns the FmClientFolderInfo it stored, and that object is what the
                // list shows.
                FmClientFolders.Add(settingsModel.SaveFmClientFolder(folder));
                CheckPrerequisites();
            }
        }

        public void RemoveClientFolder()
        {
            settingsModel.RemoveFmClientFolder(SelectedFmClientFolder);
            FmClientFolders.Remove(SelectedFmClientFolder);
            // The selection is cleared last: clearing it first would pass null to the model and to
            // Remove.
            SelectedFmClientFolder = null;
            CheckPrerequisites();
        }

        /// <summary>
        /// Only a weekly schedule with both a day and a time is created.
        /// </summary>
        private void SaveSchedule()
        {
            // Checks the fields, not the properties. For example, DownloadOnly with Friday and
            // 03:00 saves a schedule; if any one is missing or the mode is Disabled, the stored
            // schedule is left as it was.
            if (updateMode != UpdateMode.Disabled && updateDay.HasValue && updateTime.HasValue)
            {
                settingsModel.SaveSchedule(new ScheduleInfo { UpdateDay = updateDay.Value, UpdateTime = updateTime.Value });
            }
        }

        private void CheckPrerequisites()
        {
            // The busy text appears at once and is replaced only when the check succeeds.
            PrerequisitesStatusText = I18N.SettingsCheckingPrerequisitesBusy;
            ExecuteInBackground(() => settingsModel.CheckPrerequisites(), result =>
            {
                if (result.Successful)
                {
                    // An empty result means no problems were found. Any other text is shown as the
                    // model returned it, and on failure the busy text stays.
                    PrerequisitesStatusText = string.IsNullOrEmpty(result.Value) ? I18N.SettingsUpdateStatusOk : result.Value;
                }
            });
        }

        private string UpdateModeText(UpdateMode mode)
        {
            switch (mode)
            {
                case UpdateMode.DownloadOnly:
                    return I18N.SettingsUpdateModeDownloadOnly;
                case UpdateMode.DownloadAndInstall:
                    return I18N.SettingsUpdateModeDownloadAndInstall;
                default:
                    // Disabled, and any value not listed above, gets the disabled text.
                    return I18N.SettingsUpdateModeDisabled;
            }
        }

        /// <summary>
        /// WinForms' folder dialog, as WPF has none. Returns null when the user cancels.
        /// </summary>
        private static string BrowseForFolder(string selectedPath)
        {
            // A null path becomes empty, so the dialog opens at its default location. The using
            // block disposes the dialog after it closes.
            using (var dialog = new Forms.FolderBrowserDialog { SelectedPath = selectedPath ?? string.Empty })
            {
                return dialog.ShowDialog() == Forms.DialogResult.OK ? dialog.SelectedPath : null;
            }
        }
    }
}
