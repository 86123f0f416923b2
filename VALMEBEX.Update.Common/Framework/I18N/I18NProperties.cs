/*
 * Holds the updater's user-facing and log texts in one catalogue, each text reached through a
 * named member. The static constructor creates Instance and then calls Define once per key with
 * its English text, before any caller can read Instance. Each plain property passes its own name
 * as the key to the inherited Translate and returns the result. Each method that takes params
 * object[] also hands that result to String.Format, which fills the {0}, {1} and {2} placeholders
 * from the arguments. Callers read texts as I18NProperties.Instance.Name or Instance.Name(args)
 * and never handle the keys themselves.
 */
using System;
using System.Configuration;
using System.Linq;

namespace VALMEBEX.Update.Common.Framework.I18N
{
    /// <summary>
    /// Gets Define and Translate from I18NPropertiesBase. Define is called with no instance inside
    /// a static constructor, so it must be a static member reachable from this class. No instance
    /// constructor is declared, so the compiler supplies a public parameterless one, and the static
    /// constructor uses it to build Instance. All state the getters read lives behind Translate;
    /// this class adds no fields of its own besides Instance.
    /// </summary>
    public class I18NProperties : I18NPropertiesBase
    {
        /// <summary>
        /// Assigned once, in the static constructor, and the private setter stops outside code from
        /// replacing it. The runtime runs the static constructor before the first read of this
        /// property, so a reader going through Instance never gets the value from before
        /// initialisation.
        /// </summary>
        public static I18NProperties Instance { get; private set; }

        /// <summary>
        /// The runtime runs a static constructor once per application domain, under its
        /// type-initialisation lock, before any static member is used or any instance is created.
        /// Concurrent first readers therefore wait for it to finish instead of racing it. If any
        /// statement in here throws, the type stays uninitialised, and every later access to
        /// I18NProperties throws TypeInitializationException rather than returning text. Adding a
        /// key that Define rejects would therefore take down every screen and log line that reads
        /// from this class.
        /// </summary>
        static I18NProperties()
        {
            // Instance is built before any Define call. Other threads are held at the type
            // initialiser until the whole constructor, Define calls included, has returned. So no
            // thread outside this one can see Instance while only part of the keys below have been
            // defined.
            Instance = new I18NProperties();

            // Each Define call gives the base class a key and its English text. The key must be
            // character-for-character the string that the matching member below passes to
            // Translate. When renaming a member or a key, change the Define call and the Translate
            // call together. Keys are listed in the same section order as the members further
            // down, which makes the pair easy to find.
            Define("AdvancedSettingsTitle", "Update advanced settings");
            Define("AdvancedSettingsFMUpdatesCaption", "FM updates");
            Define("AdvancedSettingsFMSite1Caption", "FM download site 1");
            Define("AdvancedSettingsFMSite2Caption", "FM download site 2");
            Define("AdvancedSettingsMetaSite1Caption", "Meta download site 1");
            Define("AdvancedSettingsMetaSite2Caption", "Meta download site 2");
            Define("AdvancedSettingsExtensionsSite1Caption", "Extensions download site 1");
            Define("AdvancedSettingsExtensionsSite2Caption", "Extensions download site 2");
            Define("AdvancedSettingsDownloadUrlLabel", "Url:");
            Define("AdvancedSettingsDownloadUserLabel", "User:");
            Define("AdvancedSettingsDownloadPasswordLabel", "Password:");
            Define("AdvancedSettingsSave", "Save");
            Define("AdvancedSettingsMessageTitle", "Advanced settings");
            // The single quotes inside this text are ordinary characters. Only braces have special
            // meaning, and only for texts that go through String.Format; this one is returned by a
            // plain property and never formatted in this class.
            Define("AdvancedSettingsInvalidUrl", "Must be valid URL and start with 'ftp://' or 'http://'");
            Define("AdvancedSettingsDatabaseTimeoutLabel", "Timeout for database backup (minutes):");
            // Read by the HistoryDetailsTitle method, which formats it, so it needs two arguments.
            // {0} comes first and {1} second in the output, whatever order a translation puts them
            // in.
            Define("HistoryDetailsTitle", "Details for update {0}, started {1}");
            Define("HistoryDetailsColumnTime", "Time");
            Define("HistoryDetailsColumnStatus", "Status");
            Define("HistoryDetailsColumnText", "Details");
            Define("HistoryDetailsClose", "Close");
            Define("HistoryDetailsStatusStart", "Start");
            Define("HistoryDetailsStatusProgress", "Progress");
            Define("HistoryDetailsStatusWarning", "Warning");
            Define("HistoryDetailsStatusError", "Error");
            Define("HistoryDetailsStatusEnd", "End");
            Define("HistoryDetailsStatusUnknown", "Unknown");
            Define("HistoryTitle", "Update History");
            // The \n here is a C# escape in a regular string literal, so the text holds a real
            // line feed. A control that shows this text decides whether that line feed becomes a
            // visible line break.
            Define("HistoryInfo", "Check the Status column to see if updates were successful.\nClicking 'View details' on unsuccessful updates gives information about what went wrong");
            Define("HistoryColumnVersion", "Version");
            Define("HistoryColumnType", "Type");
            Define("HistoryColumnStatus", "Status");
            Define("HistoryColumnDate", "Date installed");
            Define("HistoryTypeAutomatic", "Automatic");
            Define("HistoryTypeManual", "Manual");
            Define("HistoryStatusSuccess", "Successful");
            Define("HistoryStatusFailed", "Failed");
            Define("HistoryViewDetails", "View details");
            Define("HistoryAction", "Action");
            Define("HistoryActionBoth", "Download/Install");
            Define("HistoryActionInstall", "Install");
            Define("HistoryActionDownload", "Download");
            Define("HistoryExtensionVersionMarker", "-ext-");
            // Formatted by UiTitleBar with one argument, placed inside the parentheses after "v ".
            Define("UiTitleBar", "FM Updater Configuration (v {0})");
            Define("UiOkButton", "Ok");
            Define("UiCancelButton", "Cancel");
            Define("UiCloseButton", "Close");
            // UiYes and UiNo are one letter each. Any code that compares user input or stored
            // flags against them depends on whatever Translate returns, not on the letters written
            // here.
            Define("UiYes", "Y");
            Define("UiNo", "N");
            Define("UiCloseAppConfirm", "Confirm closing eResept");
            Define("UiCloseAppAnyway", "Do you really want to exit?");
            Define("UiMonday", "Monday");
            Define("UiTuesday", "Tuesday");
            Define("UiWednesday", "Wednesday");
            Define("UiThursday", "Thursday");
            Define("UiFriday", "Friday");
            Define("UiSaturday", "Saturday");
            Define("UiSunday", "Sunday");
            Define("UiUnableToLoadUpdater", "Unable to load FM updater");
            Define("UiUnableToLoadUpdaterMessage", "There is a problem with the FM updater installation. Please reinstall the updater.");
            Define("UiUnhandledExceptionTitle", "An unhandled error has occurred");
            // \n\n gives two line feeds, so a blank line separates the notice about the temp file
            // from the closing sentence. The %temp% token is plain text as far as this class goes:
            // no environment expansion happens here, and because the text is read by a plain
            // property and never reaches String.Format, even a brace added later would come out as
            // typed.
            Define("UiUnhandledExceptionMessage", "An unhandled error has occurred in the FM updater application.\nPlease check the Windows event viewer for details.\nAlso check for a file called 'FM Updater UI Crash.log' in your temp directory (%temp%).\n\nThe application will now terminate.");
            Define("MessageBoxTitle", "Prescription module");
            Define("MessageBoxSelectStartDateTitle", "Select the start point for the report");
            Define("MessageBoxSelectStartDateMsg", "Please select the start date and time for generating the report.");
            Define("MessageBoxDatePickerCaption", "Date:");
            Define("MessageBoxTimePickerCaption", "Time:");
            Define("MessageBoxDateValidation", "A date value must be entered and it cannot be in the future.");
            Define("MessageBoxTimeValidation", "A time value must be entered and be in the accepted format HH:MM.");
            Define("ProgressWarningCannotClose", "Closing this application has been disabled while update is in progress");
            // The total step count is part of the text, not an argument. Callers supply only the
            // current step and the message. A flow with a different number of steps would still
            // read "of 6" unless this text is changed.
            Define("ProgressStepAndMessage", "Step {0} of 6: {1}...");
            Define("ProgressRollbackBeginMessage", "Rolling back update: {0}...");
            Define("ProgressInstallProgressBootUpFmAppServer", "Booting up FM application server");
            Define("ProgressInstallProgressMigrationsStarted", "Upgrading the database to the new FM version");
            Define("ProgressInstallProgressMigrationsFailed", "Upgrading the database has failed");
            Define("ProgressInstallProgressMigrationsCompleted", "Upgrading the database to the new FM version completed successfully");
            // The % sign is literal for String.Format; only braces are placeholders. With
            // arguments ("update.zip", 40) the result is "Downloading update.zip: 40% completed.".
            // {1} is formatted under the current culture, so a double such as 40.5 may show a
            // comma as its decimal separator on some systems.
            Define("ProgressDownloadProgressMsg", "Downloading {0}: {1}% completed.");
            Define("ProgressCheckingPrerequisites", "Checking prerequisites");
            Define("ProgressPreparingUpdate", "Preparing to update");
            Define("ProgressInstallationStarted", "Starting installation");
            // Two arguments, both formatted with their own ToString. Passing (1, 3) gives
            // "Starting appserver attempt number: 1 of 3".
            Define("ProgressAppserverStarting", "Starting appserver attempt number: {0} of {1}");
            Define("ProgressAppServerRunning", "Appserver running");
            Define("ProgressRollback", "Update failed, rollback initiated");
            Define("ProgressPrerequisiteTestFailed", "Prerequisite failed: {0}");
            Define("ProgressInstallationSuccessful", "Installation successful");
            Define("ProgressInstallationFailed", "Installation failed");
            Define("ProgressRollbackVerifyBackup", "Verifying backups");
            Define("ProgressRollbackRestoreBackup", "Restoring backups");
            Define("ProgressRollbackRestoreAppServer", "Restoring FM Application Server");
            Define("ProgressRollbackRestoreClient", "Restoring FM Client");
            Define("ProgressRollbackRestoreStartAppServer", "Re-starting FM Application Server");
            Define("ProgressRollbackStopFmAppserver", "Stopping FM Application Server");
            Define("ProgressDownloadFailed", "The download failed, the update cannot proceed.");
            // The line feed comes before {0}, so the error text that fills it always starts on its
            // own line, after the fixed lead-in sentence.
            Define("ProgressRollbackReportErrorMessage", "The following error caused the rollback process to fail and leave the FM in a potential non valid state:\n{0}");
            Define("ProgressRollbackReportAppServerNotStarted", "The application server was not able to start.");
            Define("ProgressRollbackReportInvalidBackupOrFailedRestore", "One or more of the database backups was not found or was invalid, thus the restore of the database could not be performed successfully.");
            Define("ProgressRollbackReportFailedAppserverRestore", "Unable to restore the original version of the FM application server and/or client.");
            Define("ProgressRollbackReportAppServerNotStopped", "The FM application server could not be stopped. The rollback cannot proceed while the application server is running.");
            Define("ProgressRollbackReportSuccess", "It was not possible to install the newer version of FM. However, the original version of the FM has been successfully restored. Please check the log history to see what went wrong with the update.");
            Define("ProgressDefaultErrorMessage", "The update cannot proceed due to: {0}");
            Define("ProgressRunExtensionsTitle", "Running the extensions");
            Define("ProgressInstallingExtensions", "Installing extensions");
            Define("ProgressInstallingExtensionsNamed", "Installing extension {0} version {1}");
            Define("ProgressLookingForExtensions", "Looking for extensions");
            // Three lines joined by \n, with two numeric placeholders. Passing (3, 1) gives
            // "Installing extensions completed.", then "Installed 3 extension(s).", then "Failed
            // to install 1 extension(s).". A single argument would throw FormatException, because
            // {1} has nothing to fill it.
            Define("ProgressFinishedExtensions", "Installing extensions completed.\nInstalled {0} extension(s).\nFailed to install {1} extension(s).");
            Define("ProgressFailedToAccessExtensionsFolder", "It was not possible to access the Extensions folder on the remote server");
            Define("ProgressNoNewExtensionsAvailable", "There are no new extensions available in the remote server");
            Define("SettingsTitle", "Update settings");
            Define("SettingsUpdateDayAndTime", "Install new updates:");
            Define("SettingsAt", "at");
            Define("SettingsUpdateStatusOk", "All prerequisites are met. The FM can be updated");
            Define("SettingsCheckingPrerequisitesBusy", "Running prerequisites tests");
            Define("SettingsFmDatabseBackupFolder", "FM database backup folder");
            Define("SettingsNoFmDatabaseBackupFolderConfiguration", "No configured folder for FM database backup");
            // {0} stands alone on the first line, and {1} comes after "Error: " on the third. The
            // space after each \n is part of the text, so the second and third lines start
            // indented by one space.
            Define("SettingsFmDatabaseBackupFolderInvalid", "{0}\n Unable to validate FM database backup folder. \n Error: {1}");
            Define("SettingsDownloadFolder", "Download directory");
            Define("SettingsFmAppServerFolder", "Application server directory");
            Define("SettingsFmClientFolders", "Client directories");
            Define("SettingsUpdateModeDisabled", "Disabled");
            Define("SettingsUpdateModeDownloadOnly", "Only download updates automatically");
            Define("SettingsUpdateModeDownloadAndInstall", "Download and install updates automatically");
            Define("SettingsFmClientFolderMissing", "The directory could not be found");
            Define("SettingsFmClientApplicationMissing", "The Fm client application could not be found under this directory");
            Define("SettingsDailyTrigger", "Daily");
            Define("SettingsValidationButtonToolTip", "Validate and create backupfolder");
            Define("SettingsValidationButtonToolTipDetails", "Leave blank to try and fetch the backup folder defined in the configuration from the FM to be updated");
            Define("SettingsShouldDisconnectClients", "Disconnect running clients before upgrading");
            Define("SidebarShowUpdateStatus", "Update status");
            Define("SidebarChangeSettings", "Change settings");
            Define("SidebarAdvancedSettings", "Advanced settings");
            Define("SidebarViewUpdateHistory", "View update history");
            Define("StatusTitle", "FM Updates");
            Define("StatusFmCurrentVersion", "Your FM is currently at version {0}.");
            Define("StatusMostRecentCheckForUpdatesText", "Most recent check for updates:");
            Define("StatusMostRecentUpdateText", "The FM was last updated:");
            Define("StatusUpdatesAreCheckedText", "Updates are checked:");
            Define("StatusStatusText", "Status:");
            Define("StatusInstallVersion", "Install version {0}");
            Define("StatusDownloadVersion", "Download version {0}");
            Define("StatusDownloadAndInstallVersion", "Download and install version {0}");
            Define("StatusVersionDownloadButNotInstalled", "Version {0} has been download but not installed.");
            Define("StatusVersionAvailableForDownload", "Version {0} is available for download.");
            Define("StatusNotAvailable", "Never performed");
            // Passing ("Today", "14:30") gives "Today at 14:30.", with the full stop supplied by
            // the text.
            Define("StatusDateAndTime", "{0} at {1}.");
            // Three placeholders, filled in order. Passing ("Monday", "02:00", "download") gives
            // "Every Monday at 02:00 for download". All three arguments are needed, or
            // String.Format throws.
            Define("StatusScheduleTime", "Every {0} at {1} for {2}");
            Define("StatusStatusOk", "Updater can update");
            Define("StatusStatusNotOk", "Automatic updates not working: {0}");
            Define("StatusInstallInProgress", "Installation of an update is in progress");
            Define("StatusDownloadRemoteAndInstallInProgress", "Downloading and installing an update is in progress");
            Define("StatusDownloadRemoteInProgress", "Downloading an update is in progress");
            Define("StatusNoUpdatesAvailableToInstall", "There are no downloaded updates to install");
            Define("StatusLookingForUpdatesInServer", "Looking for updates in the server.");
            Define("StatusThereAreNoUpdatesToDownload", "There are no new available updates to download.");
            Define("StatusNoScheduleIsSet", "No automatic schedule is currently set.");
            // The @ makes this a verbatim literal. Backslashes stay as written and \n would not
            // turn into a line feed. The text has neither, so its content matches the regular
            // form; an escape added here later would come out as two characters.
            Define("StatusEreseptNotInstalled", @"No version of the eResept Forskrivningsmodul Server has been found installed in this machine. The updater cannot be used to do the first time install.");
            Define("StatusIndexFileInaccessible", "The list updates could not be retrieved from the server, because it is either unreachable or its contents not valid.");
            Define("StatusLatestSuccessfulUpdateInfo", "{0} to version {1}.");
            Define("StatusScheduledUpdateModeDownload", "download");
            Define("StatusScheduledUpdateModeDownladAndInstall", "download and install");
            Define("StatusRunExtensionsLabel", "Download and run all available extensions:");
            Define("StatusRunExtensionsBtnLabel", "Run extensions");
            Define("StatusReduceDatabaseSize", "Reducing size of database");
            Define("StatusReduceSizeButton", "Reduce database size");
            Define("PrerequisiteUpdateLocallyAvailableFail", "Update locally unavailable");
            Define("PrerequisiteAppServerServiceFoundFail", "Appserver service not found");
            Define("PrerequisiteAppServerDirectoryFoundFail", "Appserver directory not found");
            Define("PrerequisiteAppServerDirectoryWritableFail", "Unable to write to appserver directory: {0}");
            Define("PrerequisiteAppServerDirectoryContainsSubdirectoriesFail", "The appserver directory ({0}) contains subdirectories other than 'backup'.  These must be moved or deleted before upgrading.");
            Define("PrerequisiteClientDirectoryContainsSubdirectoriesFail", "Client directory '{0}' contains subdirectories other than 'backup'.  These must be moved or deleted before upgrading.");
            Define("PrerequisiteCurrentVersionDeterminedFail", "Unable to detrmine current version");
            Define("PrerequisiteCurrentVersionAbove24Fail", "Current version older than 2.4.0");
            // The first placeholder is the current version and the second the available update.
            // The method that reads this key passes args through in the caller's order.
            Define("PrerequisiteUpdateVersionMoreRecentThanCurrentFail", "Current version ({0}) is more recent than available update ({1})");
            Define("PrerequisiteClientDirectoryFoundFail", "No client folders found");
            Define("PrerequisiteClientDirectoryWritableFail", "Unable to write to client folder: {0}");
            Define("PrerequisiteDatabaseConnectionAvailableFail", "Database connection unavailable");
            Define("PrerequisiteSufficientPermissionsOnDataBaseFail", "Insufficient permissions on database");
            Define("PrerequisiteSufficientDiskSpaceOnDataBaseServerFail", "Insufficient disk space on database server");
            Define("PrerequisiteSufficienetDiskSpaceOnAppServerFail", "Insufficient disk space on appserver server");
            Define("PrerequisiteUnableToDetermineFreeSpace", "Unable to determine available storage space : {0}");
            Define("PrerequisiteActiveNotificationsConfiguredFail", "Active notifications test failed, it was not possible to access or write to the FTP server");
            Define("PrerequisiteNotImplementedYet", "The prerequisite test is not implemented yet, and is automatically passed: {0}");
            Define("PrerequisiteTestInconclusivePass", "Test was inconclusive but passes, for test: {0}");
            Define("PrerequisiteNoVersionFoundSubMessage", "no version found");
            // With arguments ("Disk check failed", 4) the result is "Disk check failed ... 4 more
            // (see event log)".
            Define("PrerequisiteMoreThanOnePrerequisiteFailedAndMore", "{0} ... {1} more (see event log)");
            // {1} and {2} touch, with no space between them, so any separator has to come from the
            // arguments. Passing ("Disk check failed", 4, "") gives "Disk check failed ... 4 more
            // (see event log)".
            Define("PrerequisiteMoreThanOnePrerequisiteFailedWithWarningCountReport", "{0} ... {1}{2} more (see event log)");
            Define("PrerequisiteWarningCount", "{0} warning(s) (see event log)");
            Define("PrerequisiteFailureCount", "{0} failure(s) (see event log)");
            Define("PrerequisiteFmApplicationLogNotFound", "No entries created by the FM application server have been found in the Event Log.");
            // This text is read by a plain property, so any number in it is fixed wording, not a
            // placeholder.
            Define("PrerequisiteAppServerServiceCanRestartEventMissing", "The updater cannot detect event 20180 in the event log after service restart. You may need to check the FM system configuration for errors.");
            Define("PrerequisiteAppServerServiceCanRestartDidNotStart", "The updater cannot start the current version of the application server. This means that restore cannot be guaranteed in case of failure.");
            Define("PrerequisiteAppServerServiceCanRestartDidNotStop", "The updater cannot stop the application server, update cannot continue.");
            Define("PrerequisiteAppServerDirectoryHasLockedFiles", "There seem to be locked files in application server directory: {0}");
            Define("PrerequisiteClientDirectoryHasLockedFiles", "There seem to be locked files in client directory: {0}");
            Define("PrerequisiteFmDatabaseBackupFolderError", "Error validating database backup folder : {0}");
            Define("PrerequisiteNoFmDatabaseBackupFolderConfigured", "No backup folder configured in updater configuration");
            Define("PrerequisiteRunningTests", "Checking prerequisites (can take a while)");
            Define("PrerequisiteDatabaseNotCloseToMaximumSizeFail", "Cannot update FM because the FM database is close to its maximum allowed size.  Manual FM update is required.");
            Define("ProgressLogStartAutomaticDownloadAndUpdate", "Starting automatic download and update to version {0}");
            Define("ProgressLogStartAutomaticDownload", "Starting automatic download of version {0}");
            Define("ProgressLogDownloadFailed", "Unable to download new version. Error: {0}");
            Define("ProgressLogDownloadSuccessful", "New version downloaded successfully");
            Define("ProgressLogStartAutomaticUpdate", "Starting automatic update to version {0}");
            Define("ProgressLogStartManualUpdate", "Starting manual update to version {0}");
            Define("ProgressLogUpdateSuccess", "Update finished successfully");
            Define("ProgressLogNoInstallationPerformed", "No installation performed as requested");
            Define("ProgressLogUpdateError", "Update finished with an error");
            Define("ProgressLogUnzip", "Update file unzipped successfully");
            Define("ProgressLogPrerequisiteFailed", "Some prerequisites for the update were not fulfilled");
            Define("ProgressLogPrerequisitesOk", "All prerequisites for the update are fulfilled");
            Define("ProgressLogPrepareSuccess", "All preparation for the update is done, starting the installation");
            Define("ProgressLogStartingServer", "Starting FM application server");
            Define("ProgressLogServerRunning", "The FM application server is running");
            Define("ProgressLogServerStartFailed", "The FM application server could not be started");
            Define("ProgressLogInvalidZip", "The downloaded update file is not valid");
            Define("ProgressLogErrorUnzipping", "Error unzipping update file, see event log for details");
            Define("ProgressLogRollback", "Update failed, rollback initiated");
            Define("ProgressLogStartClientBackup", "Backing up client files");
            Define("ProgressLogClientBackupDone", "Client backup successful");
            Define("ProgressLogClientBackupNotDone", "Client backup unsuccessful (no exception thrown), update aborted.");
            Define("ProgressLogClientBackupFailed", "Client backup failed, update aborted. Error: {0}");
            Define("ProgressLogStartServerBackup", "Backing up Server files");
            Define("ProgressLogServerBackupDone", "Server backup successful");
            Define("ProgressLogServerBackupNotDone", "Server backup unsuccessful (no exception thrown), update aborted.");
            Define("ProgressLogServerBackupFailed", "Server backup failed, update aborted. Error: {0}");
            Define("ProgressLogStartDatabaseBackup", "Backing up Database files");
            Define("ProgressLogDatabaseBackupDone", "Database backup successful");
            Define("ProgressLogDatabaseBackupNotDone", "Database backup unsuccessful (no exception thrown), update aborted.");
            Define("ProgressLogDatabaseBackupFailed", "Database backup failed, update aborted. Error: {0}");
            Define("ProgressLogStoppingAppserver", "Stopping application server.");
            Define("ProgressLogAppserverStopped", "Application server stopped.");
            Define("ProgressLogAppserverDidNotStop", "Application server did not stop when sent a stop signal.");
            Define("ProgressLogStoppingAppserverFailed", "Error when stopping application server: {0}");
            Define("ProgressLogLockedFilesInFolder", "Locked files in folder {0} they may be in use by another program.");
            Define("ProgressLogTruncateFolderError", "Couldn't delete all files in folder: {0}");
            Define("ProgressLogClientPartialRestoreError", "Partial restore error for folder {0}, message: {1}");
            Define("ProgressLogClientPartialRestoreSuccess", "Restored client in folder: {0}");
            Define("ProgressLogClientRestoreError", "Failed to restore some or all clients: {0}");
            Define("ProgressLogClientRestoreSuccess", "Clients restored");
            Define("ProgressLogClientUpdateFailed", "Unable to complete client update: {0}");
            Define("ProgressLogAppserverUpdateFailed", "Unable to complete appserver update: {0}");
            Define("ProgressLogAppserverPartialRestoreError", "Partial restore error for folder {0}, message: {1}");
            Define("ProgressLogAppserverRestoreSuccess", "Appserver restored");
            Define("ProgressLogAppserverRestoreFailure", "Failed to restore appserver: {0}");
            Define("ProgressLogDownloadStarting", "Starting download of version {0}");
            Define("ProgressLogInstallUpdateError", "Error during update installation: {0}");
            Define("ProgressLogUpdateRolledback", "The installation of the update failed but the FM was rolled-back successfully");
            Define("ProgressLogUpdateDownloadFailed", "The installation of the update failed due to a problem downloading the update file");
            Define("ProgressLogStartExtensions", "Starting the lookup for extensions");
            Define("ProgressLogLocalUpdateIsNullAfterSuccessfulDownload", "Local update is null after successful download, this should never happen");
            Define("ProgressLogExtensionStart", "Starting to process {0} extension(s)");
            Define("ProgressLogStartingToInstallExtension", "Installing extension {0} (version {1})");
            Define("ProgressLogExtensionInstallFailed", "Failed to install extension {0} (version {1})");
            Define("ProgressLogExtensionInstallCompleted", "Installation of the extension completed successfully");
            Define("ProgressLogInstallExtensionsResult", "Result of the extensions installation: {0} installed, {1} failed");
            Define("ProgressLogUnlockClientExeFile", "Closing connections to the client exe file");
            // Passing (250, 1000) gives "Deleting old M9.6 messages. Deleted 250 of 1000". The
            // integers are formatted under the current culture's default, which adds no group
            // separators.
            Define("M96DeleteProgress", "Deleting old M9.6 messages. Deleted {0} of {1}");
            Define("M96RebuildingIndexes", "Rebuilding document indexes...");
            Define("M96Preparing", "Preparing to delete...");
            Define("M96Done", "Completed successfully!");
            Define("BackupProgressRestoringDatabase", "Restoring database {0}");
            Define("BackupProgressRestoringLog", "Restoring database log {0}");
            Define("BackupProgressBackingUpDatabase", "Backing up database {0}");
            Define("BackupProgressBackingUpLog", "Backing up database log {0}");
            Define("BackupProgressVerify", "Verifying backup");
            // Square brackets are ordinary characters for String.Format. Only the braced {0}
            // inside them is replaced, so the name shows wrapped in literal brackets.
            Define("LogExtensionDeleted", "The extension [{0}] has been deleted from disk");
            Define("LogDownloadedExtensionIsNotValid", "The extension [{0}] was not downloaded correctly or it is not valid. It will not be installed.");
            Define("CommonToday", "Today");
            Define("CommonCloseBtn", "OK");
            Define("CommonCancelBtn", "Cancel");
            Define("MetaupdaterMetaUpdateUpdated", "The updater was updated");
            Define("ActiveNotificationsOfficeName", "Office name");
            Define("ActiveNotificationsHerId", "HER-id");
            Define("ActiveNotificationsOfficePhone", "Office telephone");
            Define("ActiveNotificationsOfficeIpAddress", "Office IP address");
            // Last key defined. Any key added for a new member below has to be defined before this
            // constructor closes.
            Define("ActiveNotificationsFailureMessage", "Message of the problem encountered");
        }

        //********************** Advanced Settings ****************************
        public string AdvancedSettingsTitle
        {
            // Every plain property in this class has this shape. The getter passes its own name as
            // the key to Translate and returns the result unchanged, on every read, with no cache
            // in this class. UI code that reads a property many times calls Translate each time,
            // and whatever Translate returns at that moment is what the user sees.
            get { return Translate("AdvancedSettingsTitle"); }
        }

        public string AdvancedSettingsFMUpdatesCaption
        {
            get { return Translate("AdvancedSettingsFMUpdatesCaption"); }
        }

        public string AdvancedSettingsFMSite1Caption
        {
            get { return Translate("AdvancedSettingsFMSite1Caption"); }
        }

        public string AdvancedSettingsFMSite2Caption
        {
            get { return Translate("AdvancedSettingsFMSite2Caption"); }
        }

        public string AdvancedSettingsMetaSite1Caption
        {
            get { return Translate("AdvancedSettingsMetaSite1Caption"); }
        }

        public string AdvancedSettingsMetaSite2Caption
        {
            get { return Translate("AdvancedSettingsMetaSite2Caption"); }
        }

        public string AdvancedSettingsExtensionsSite1Caption
        {
            get { return Translate("AdvancedSettingsExtensionsSite1Caption"); }
        }

        public string AdvancedSettingsExtensionsSite2Caption
        {
            get { return Translate("AdvancedSettingsExtensionsSite2Caption"); }
        }

        public string AdvancedSettingsDownloadUrlLabel
        {
            // Labels in this group carry their own trailing colon, so layout code that places them
            // next to an input box should not add one.
            get { return Translate("AdvancedSettingsDownloadUrlLabel"); }
        }

        public string AdvancedSettingsDownloadUserLabel
        {
            get { return Translate("AdvancedSettingsDownloadUserLabel"); }
        }

        public string AdvancedSettingsDownloadPasswordLabel
        {
            get { return Translate("AdvancedSettingsDownloadPasswordLabel"); }
        }

        public string AdvancedSettingsSave
        {
            get { return Translate("AdvancedSettingsSave"); }
        }

        public string AdvancedSettingsMessageTitle
        {
            get { return Translate("AdvancedSettingsMessageTitle"); }
        }

        public string AdvancedSettingsInvalidUrl
        {
            // Returned as a single message with no placeholder, so it cannot name the offending
            // URL. The quoted prefixes are part of the wording only; nothing in this class checks
            // a URL.
            get { return Translate("AdvancedSettingsInvalidUrl"); }
        }

        public string AdvancedSettingsDatabaseTimeoutLabel
        {
            // The unit, minutes, appears only in the label text. This class does not convert or
            // check any timeout value.
            get { return Translate("AdvancedSettingsDatabaseTimeoutLabel"); }
        }

        //********************** History Details ****************************
        public string HistoryDetailsTitle(params object[] args)
        {
            // Every params method has this shape. Translate gets the text for the key, then
            // String.Format(string, object[]) fills it in under the current culture. Too few
            // arguments for the highest placeholder throws FormatException; extra ones are
            // ignored. A string[] passed alone becomes the whole argument list through array
            // covariance. A lone null argument makes args itself null, and String.Format then
            // throws ArgumentNullException. Here {1} uses its own ToString, so a DateTime shows
            // the culture's general date and time pattern.
            return String.Format(Translate("HistoryDetailsTitle"), args);
        }

        public string HistoryDetailsColumnTime
        {
            get { return Translate("HistoryDetailsColumnTime"); }
        }

        public string HistoryDetailsColumnStatus
        {
            get { return Translate("HistoryDetailsColumnStatus"); }
        }

        public string HistoryDetailsColumnText
        {
            get { return Translate("HistoryDetailsColumnText"); }
        }

        public string HistoryDetailsClose
        {
            get { return Translate("HistoryDetailsClose"); }
        }

        public string HistoryDetailsStatusStart
        {
            get { return Translate("HistoryDetailsStatusStart"); }
        }

        public string HistoryDetailsStatusProgress
        {
            // The HistoryDetailsStatus group gives one fixed word per status, Unknown included.
            // This class holds the texts only; how a status value is matched to a word happens in
            // the code that reads them.
            get { return Translate("HistoryDetailsStatusProgress"); }
        }

        public string HistoryDetailsStatusWarning
        {
            get { return Translate("HistoryDetailsStatusWarning"); }
        }

        public string HistoryDetailsStatusError
        {
            get { return Translate("HistoryDetailsStatusError"); }
        }

        public string HistoryDetailsStatusEnd
        {
            get { return Translate("HistoryDetailsStatusEnd"); }
        }

        public string HistoryDetailsStatusUnknown
        {
            get { return Translate("HistoryDetailsStatusUnknown"); }
        }

        //********************** History ****************************
        public string HistoryTitle
        {
            get { return Translate("HistoryTitle"); }
        }

        public string HistoryInfo
        {
            // The line feed defined with this key reaches the caller unchanged. A label that wraps
            // text shows two lines; a control that ignores line feeds may show one long line.
            get { return Translate("HistoryInfo"); }
        }

        public string HistoryColumnVersion
        {
            get { return Translate("HistoryColumnVersion"); }
        }

        public string HistoryColumnType
        {
            get { return Translate("HistoryColumnType"); }
        }

        public string HistoryColumnStatus
        {
            get { return Translate("HistoryColumnStatus"); }
        }

        public string HistoryColumnDate
        {
            get { return Translate("HistoryColumnDate"); }
        }

        public string HistoryTypeAutomatic
        {
            get { return Translate("HistoryTypeAutomatic"); }
        }

        public string HistoryTypeManual
        {
            get { return Translate("HistoryTypeManual"); }
        }

        public string HistoryStatusSuccess
        {
            get { return Translate("HistoryStatusSuccess"); }
        }

        public string HistoryStatusFailed
        {
            get { return Translate("HistoryStatusFailed"); }
        }

        public string HistoryViewDetails
        {
            get { return Translate("HistoryViewDetails"); }
        }

        public string HistoryAction
        {
            get { return Translate("HistoryAction"); }
        }

        public string HistoryActionBoth
        {
            get { return Translate("HistoryActionBoth"); }
        }

        public string HistoryActionInstall
        {
            get { return Translate("HistoryActionInstall"); }
        }

        public string HistoryActionDownload
        {
            get { return Translate("HistoryActionDownload"); }
        }

        public string HistoryExtensionVersionMarker
        {
            // Returned like any other text, so what comes back is whatever Translate returns for
            // the key. It is not a constant, and it can differ from the dashes defined above.
            get { return Translate("HistoryExtensionVersionMarker"); }
        }
        
        //********************** UI ****************************
        public string UiTitleBar(params object[] args)
        {
            // One argument fills the braces after "v ". Passing (3) gives "FM Updater
            // Configuration (v 3)". Calling with no argument throws FormatException.
            return String.Format(Translate("UiTitleBar"), args);
        }

        public string UiOkButton
        {
            get { return Translate("UiOkButton"); }
        }

        public string UiCancelButton
        {
            get { return Translate("UiCancelButton"); }
        }

        public string UiCloseButton
        {
            get { return Translate("UiCloseButton"); }
        }

        public string UiYes
        {
            // One letter, with nothing added. Equality checks against it should use the value read
            // at run time, not a hard-coded "Y".
            get { return Translate("UiYes"); }
        }

        public string UiNo
        {
            get { return Translate("UiNo"); }
        }

        public string UiCloseAppConfirm
        {
            get { return Translate("UiCloseAppConfirm"); }
        }

        public string UiCloseAppAnyway
        {
            get { return Translate("UiCloseAppAnyway"); }
        }

        public string UiMonday
        {
            // The seven day names come from this catalogue, not from the culture's
            // DateTimeFormatInfo. What they show follows the Define texts and Translate, not the
            // system locale's day names.
            get { return Translate("UiMonday"); }
        }

        public string UiTuesday
        {
            get { return Translate("UiTuesday"); }
        }

        public string UiWednesday
        {
            get { return Translate("UiWednesday"); }
        }

        public string UiThursday
        {
            get { return Translate("UiThursday"); }
        }

        public string UiFriday
        {
            get { return Translate("UiFriday"); }
        }

        public string UiSaturday
        {
            get { return Translate("UiSaturday"); }
        }

        public string UiSunday
        {
            get { return Translate("UiSunday"); }
        }

        public string UiUnableToLoadUpdater
        {
            get { return Translate("UiUnableToLoadUpdater"); }
        }

        public string UiUnableToLoadUpdaterMessage
        {
            get { return Translate("UiUnableToLoadUpdaterMessage"); }
        }

        public string UiUnhandledExceptionTitle
        {
            get { return Translate("UiUnhandledExceptionTitle"); }
        }

        public string UiUnhandledExceptionMessage
        {
            // Read as a plain property, so the braces rule for formatted texts does not apply
            // here, and the %temp% token is handed back exactly as Translate returns it.
            get { return Translate("UiUnhandledExceptionMessage"); }
        }

        //********************** Message Box ****************************
        public string MessageBoxTitle
        {
            // The Message Box group has only plain properties. None of these texts takes an
            // argument, so the validation messages cannot include the rejected value.
            get { return Translate("MessageBoxTitle"); }
        }

        public string MessageBoxSelectStartDateTitle
        {
            get { return Translate("MessageBoxSelectStartDateTitle"); }
        }

        public string MessageBoxSelectStartDateMsg
        {
            get { return Translate("MessageBoxSelectStartDateMsg"); }
        }

        public string MessageBoxDatePickerCaption
        {
            get { return Translate("MessageBoxDatePickerCaption"); }
        }

        public string MessageBoxTimePickerCaption
        {
            get { return Translate("MessageBoxTimePickerCaption"); }
        }

        public string MessageBoxDateValidation
        {
            get { return Translate("MessageBoxDateValidation"); }
        }

        public string MessageBoxTimeValidation
        {
            // The HH:MM in this text is only wording shown to the user. This class does not parse
            // or check any time value.
            get { return Translate("MessageBoxTimeValidation"); }
        }

        //********************** Progress ****************************
        public string ProgressWarningCannotClose
        {
            get { return Translate("ProgressWarningCannotClose"); }
        }

        public string ProgressStepAndMessage(params object[] args)
        {
            // The text ends in "...", so callers pass the bare message. Passing (2, "Preparing to
            // update") gives "Step 2 of 6: Preparing to update...". Passing one argument throws
            // FormatException, because {1} is required.
            return String.Format(Translate("ProgressStepAndMessage"), args);
        }

        public string ProgressRollbackBeginMessage(params object[] args)
        {
            // One argument, and the text adds the trailing "...". Passing ("Restoring backups")
            // gives "Rolling back update: Restoring backups...".
            return String.Format(Translate("ProgressRollbackBeginMessage"), args);
        }

        public string ProgressInstallProgressBootUpFmAppServer
        {
            get { return Translate("ProgressInstallProgressBootUpFmAppServer"); }
        }

        public string ProgressInstallProgressMigrationsStarted
        {
            get { return Translate("ProgressInstallProgressMigrationsStarted"); }
        }

        public string ProgressInstallProgressMigrationsFailed
        {
            get { return Translate("ProgressInstallProgressMigrationsFailed"); }
        }

        public string ProgressInstallProgressMigrationsCompleted
        {
            get { return Translate("ProgressInstallProgressMigrationsCompleted"); }
        }

        public string ProgressDownloadProgressMsg(params object[] args)
        {
            // Two arguments: a name for {0} and a completion figure for {1}. The text supplies the
            // percent sign and the closing full stop.
            return String.Format(Translate("ProgressDownloadProgressMsg"), args);
        }

        public string ProgressCheckingPrerequisites
        {
            get { return Translate("ProgressCheckingPrerequisites"); }
        }

        public string ProgressPreparingUpdate
        {
            get { return Translate("ProgressPreparingUpdate"); }
        }

        public string ProgressInstallationStarted
        {
            get { return Translate("ProgressInstallationStarted"); }
        }

        public string ProgressAppserverStarting(params object[] args)
        {
            // Two arguments, the attempt number and the attempt limit, in that order. This class
            // does not check whether the first exceeds the second.
            return String.Format(Translate("ProgressAppserverStarting"), args);
        }

        public string ProgressAppServerRunning
        {
            get { return Translate("ProgressAppServerRunning"); }
        }

        public string ProgressRollback
        {
            get { return Translate("ProgressRollback"); }
        }

        public string ProgressPrerequisiteTestFailed(params object[] args)
        {
            // One argument, placed after "Prerequisite failed: ". A null argument inside a
            // non-null array is allowed and shows as an empty string.
            return String.Format(Translate("ProgressPrerequisiteTestFailed"), args);
        }

        public string ProgressInstallationSuccessful
        {
            get { return Translate("ProgressInstallationSuccessful"); }
        }

        public string ProgressInstallationFailed
        {
            get { return Translate("ProgressInstallationFailed"); }
        }

        public string ProgressRollbackVerifyBackup
        {
            get { return Translate("ProgressRollbackVerifyBackup"); }
        }

        public string ProgressRollbackRestoreBackup
        {
            get { return Translate("ProgressRollbackRestoreBackup"); }
        }

        public string ProgressRollbackRestoreAppServer
        {
            get { return Translate("ProgressRollbackRestoreAppServer"); }
        }

        public string ProgressRollbackRestoreClient
        {
            get { return Translate("ProgressRollbackRestoreClient"); }
        }

        public string ProgressRollbackRestoreStartAppServer
        {
            get { return Translate("ProgressRollbackRestoreStartAppServer"); }
        }

        public string ProgressRollbackStopFmAppserver
        {
            get { return Translate("ProgressRollbackStopFmAppserver"); }
        }

        public string ProgressDownloadFailed
        {
            get { return Translate("ProgressDownloadFailed"); }
        }

        public string ProgressRollbackReportErrorMessage(params object[] args)
        {
            // Expects one argument, the error text. That text is placed after a line feed, so a
            // multi-line exception message stays readable below the lead-in.
            return String.Format(Translate("ProgressRollbackReportErrorMessage"), args);
        }

        public string ProgressRollbackReportAppServerNotStarted
        {
            get { return Translate("ProgressRollbackReportAppServerNotStarted"); }
        }

        public string ProgressRollbackReportInvalidBackupOrFailedRestore
        {
            get { return Translate("ProgressRollbackReportInvalidBackupOrFailedRestore"); }
        }

        public string ProgressRollbackReportFailedAppserverRestore
        {
            get { return Translate("ProgressRollbackReportFailedAppserverRestore"); }
        }

        public string ProgressRollbackReportAppServerNotStopped
        {
            get { return Translate("ProgressRollbackReportAppServerNotStopped"); }
        }

        public string ProgressRollbackReportSuccess
        {
            get { return Translate("ProgressRollbackReportSuccess"); }
        }

        public string ProgressDefaultErrorMessage(params object[] args)
        {
            // One argument. An exception passed as {0} is formatted through its ToString, which
            // for an Exception includes the type name and stack trace, not just its Message.
            return String.Format(Translate("ProgressDefaultErrorMessage"), args);
        }

        public string ProgressRunExtensionsTitle
        {
            get { return Translate("ProgressRunExtensionsTitle"); }
        }

        public string ProgressInstallingExtensions
        {
            get { return Translate("ProgressInstallingExtensions"); }
        }

        public string ProgressInstallingExtensionsNamed(params object[] args)
        {
            // Two arguments: {0} is the extension name and {1} its version. Swapping them swaps
            // the output words without any error.
            return String.Format(Translate("ProgressInstallingExtensionsNamed"), args);
        }

        public string ProgressLookingForExtensions
        {
            get { return Translate("ProgressLookingForExtensions"); }
        }

        public string ProgressFinishedExtensions(params object[] args)
        {
            // Needs both counts, installed first and failed second. Passing (0, 0) still gives the
            // three-line text, with zeros in both counts.
            return String.Format(Translate("ProgressFinishedExtensions"), args);
        }

        public string ProgressFailedToAccessExtensionsFolder
        {
            get { return Translate("ProgressFailedToAccessExtensionsFolder"); }
        }

        public string ProgressNoNewExtensionsAvailable
        {
            get { return Translate("ProgressNoNewExtensionsAvailable"); }
        }

        //********************** Settings ****************************
        public string SettingsTitle
        {
            // The Settings group mixes plain texts and one formatted method. Apart from
            // SettingsFmDatabaseBackupFolderInvalid, every member here returns the translated text
            // as is.
            get { return Translate("SettingsTitle"); }
        }

        public string SettingsUpdateDayAndTime
        {
            get { return Translate("SettingsUpdateDayAndTime"); }
        }

        public string SettingsAt
        {
            get { return Translate("SettingsAt"); }
        }

        public string SettingsUpdateStatusOk
        {
            get { return Translate("SettingsUpdateStatusOk"); }
        }

        public string SettingsCheckingPrerequisitesBusy
        {
            get { return Translate("SettingsCheckingPrerequisitesBusy"); }
        }

        public string SettingsFmDatabseBackupFolder
        {
            // Reads the key SettingsFmDatabseBackupFolder with the spelling shared by the property
            // and its Define call. Both must change together if either is renamed.
            get { return Translate("SettingsFmDatabseBackupFolder"); }
        }

        public string SettingsNoFmDatabaseBackupFolderConfiguration
        {
            get { return Translate("SettingsNoFmDatabaseBackupFolderConfiguration"); }
        }

        public string SettingsFmDatabaseBackupFolderInvalid(params object[] args)
        {
            // Needs two arguments, the folder for {0} and the error for {1}. The output spans
            // three lines, and the second and third each start with a space, as defined above.
            return String.Format(Translate("SettingsFmDatabaseBackupFolderInvalid"), args);
        }

        public string SettingsDownloadFolder
        {
            get { return Translate("SettingsDownloadFolder"); }
        }

        public string SettingsFmAppServerFolder
        {
            get { return Translate("SettingsFmAppServerFolder"); }
        }

        public string SettingsFmClientFolders
        {
            get { return Translate("SettingsFmClientFolders"); }
        }

        public string SettingsUpdateModeDisabled
        {
            get { return Translate("SettingsUpdateModeDisabled"); }
        }

        public string SettingsUpdateModeDownloadOnly
        {
            get { return Translate("SettingsUpdateModeDownloadOnly"); }
        }

        public string SettingsUpdateModeDownloadAndInstall
        {
            // The three update-mode texts are separate plain properties. Any mapping from a mode
            // value to one of them lives with the code that reads them.
            get { return Translate("SettingsUpdateModeDownloadAndInstall"); }
        }

        public string SettingsFmClientFolderMissing
        {
            get { return Translate("SettingsFmClientFolderMissing"); }
        }

        public string SettingsFmClientApplicationMissing
        {
            get { return Translate("SettingsFmClientApplicationMissing"); }
        }

        public string SettingsDailyTrigger
        {
            get { return Translate("SettingsDailyTrigger"); }
        }

        public string SettingsValidationButtonToolTip
        {
            get { return Translate("SettingsValidationButtonToolTip"); }
        }

        public string SettingsValidationButtonToolTipDetails
        {
            get { return Translate("SettingsValidationButtonToolTipDetails"); }
        }

        public string SettingsShouldDisconnectClients
        {
            get { return Translate("SettingsShouldDisconnectClients"); }
        }

        //********************** Sidebar ****************************
        public string SidebarShowUpdateStatus
        {
            // The Sidebar group has plain properties only, each a fixed caption with no
            // placeholder.
            get { return Translate("SidebarShowUpdateStatus"); }
        }

        public string SidebarChangeSettings
        {
            get { return Translate("SidebarChangeSettings"); }
        }

        public string SidebarAdvancedSettings
        {
            get { return Translate("SidebarAdvancedSettings"); }
        }

        public string SidebarViewUpdateHistory
        {
            get { return Translate("SidebarViewUpdateHistory"); }
        }

        //********************** Status ****************************
        public string StatusTitle
        {
            // The Status group mixes plain captions with formatted methods. Each method below
            // needs exactly the number of arguments its text has placeholders for, or more.
            get { return Translate("StatusTitle"); }
        }

        public string StatusFmCurrentVersion(params object[] args)
        {
            // One argument, placed before the final full stop. Passing a Version object formats it
            // with Version.ToString.
            return String.Format(Translate("StatusFmCurrentVersion"), args);
        }

        public string StatusMostRecentCheckForUpdatesText
        {
            get { return Translate("StatusMostRecentCheckForUpdatesText"); }
        }

        public string StatusMostRecentUpdateText
        {
            get { return Translate("StatusMostRecentUpdateText"); }
        }

        public string StatusUpdatesAreCheckedText
        {
            get { return Translate("StatusUpdatesAreCheckedText"); }
        }

        public string StatusStatusText
        {
            get { return Translate("StatusStatusText"); }
        }

        public string StatusInstallVersion(params object[] args)
        {
            // StatusInstallVersion, StatusDownloadVersion and StatusDownloadAndInstallVersion each
            // take one argument, shown after the verb.
            return String.Format(Translate("StatusInstallVersion"), args);
        }

        public string StatusDownloadVersion(params object[] args)
        {
            return String.Format(Translate("StatusDownloadVersion"), args);
        }

        public string StatusDownloadAndInstallVersion(params object[] args)
        {
            return String.Format(Translate("StatusDownloadAndInstallVersion"), args);
        }

        public string StatusVersionDownloadButNotInstalled(params object[] args)
        {
            return String.Format(Translate("StatusVersionDownloadButNotInstalled"), args);
        }

        public string StatusVersionAvailableForDownload(params object[] args)
        {
            return String.Format(Translate("StatusVersionAvailableForDownload"), args);
        }

        public string StatusNotAvailable
        {
            get { return Translate("StatusNotAvailable"); }
        }

        public string StatusDateAndTime(params object[] args)
        {
            // Two arguments for date and time, joined by " at " and ended with a full stop.
            // Already-formatted strings pass through unchanged. A DateTime passed here would be
            // shown in full, date and time, under the current culture.
            return String.Format(Translate("StatusDateAndTime"), args);
        }

        public string StatusScheduleTime(params object[] args)
        {
            // Three arguments in the order day, time, mode. With one or two, String.Format throws
            // FormatException before any text is returned.
            return String.Format(Translate("StatusScheduleTime"), args);
        }

        public string StatusStatusOk
        {
            get { return Translate("StatusStatusOk"); }
        }

        public string StatusStatusNotOk(params object[] args)
        {
            // One argument after "Automatic updates not working: ". The prerequisite summary
            // texts, such as the failure-count ones, return strings that can be passed straight
            // in.
            return String.Format(Translate("StatusStatusNotOk"), args);
        }

        public string StatusInstallInProgress
        {
            get { return Translate("StatusInstallInProgress"); }
        }

        public string StatusDownloadRemoteAndInstallInProgress
        {
            get { return Translate("StatusDownloadRemoteAndInstallInProgress"); }
        }

        public string StatusDownloadRemoteInProgress
        {
            get { return Translate("StatusDownloadRemoteInProgress"); }
        }

        public string StatusNoUpdatesAvailableToInstall
        {
            get { return Translate("StatusNoUpdatesAvailableToInstall"); }
        }

        public string StatusLookingForUpdatesInServer
        {
            get { return Translate("StatusLookingForUpdatesInServer"); }
        }

        public string StatusThereAreNoUpdatesToDownload
        {
            get { return Translate("StatusThereAreNoUpdatesToDownload"); }
        }

        public string StatusNoScheduleIsSet
        {
            get { return Translate("StatusNoScheduleIsSet"); }
        }

        public string StatusEreseptNotInstalled
        {
            // The verbatim literal in the Define call does not change the returned text, because
            // the text contains no backslashes or doubled quotes.
            get { return Translate("StatusEreseptNotInstalled"); }
        }

        public string StatusIndexFileInaccessible
        {
            get { return Translate("StatusIndexFileInaccessible"); }
        }

        public string StatusLatestSuccessfulUpdateInfo(params object[] args)
        {
            // Two arguments, {0} first and {1} after "to version ", with a full stop at the end.
            // Passing ("Automatic", "x") gives "Automatic to version x.".
            return String.Format(Translate("StatusLatestSuccessfulUpdateInfo"), args);
        }

        public string StatusScheduledUpdateModeDownload
        {
            get { return Translate("StatusScheduledUpdateModeDownload"); }
        }

        public string StatusScheduledUpdateModeDownladAndInstall
        {
            // Returns lower-case wording meant for the middle of a sentence, such as {2} of
            // StatusScheduleTime. The text is the same whatever the key's spelling.
            get { return Translate("StatusScheduledUpdateModeDownladAndInstall"); }
        }

        public string StatusRunExtensionsLabel
        {
            get { return Translate("StatusRunExtensionsLabel"); }
        }

        public string StatusRunExtensionsBtnLabel
        {
            get { return Translate("StatusRunExtensionsBtnLabel"); }
        }

        public string StatusReduceDatabaseSize
        {
            get { return Translate("StatusReduceDatabaseSize"); }
        }

        public string StatusReduceSizeButton
        {
            get { return Translate("StatusReduceSizeButton"); }
        }

        //********************** Prerequisite ****************************
        public string PrerequisiteUpdateLocallyAvailableFail
        {
            // The Prerequisite group holds failure texts. Plain ones are returned as they are;
            // formatted ones need the folder, version or count their placeholders name.
            get { return Translate("PrerequisiteUpdateLocallyAvailableFail"); }
        }

        public string PrerequisiteAppServerServiceFoundFail
        {
            get { return Translate("PrerequisiteAppServerServiceFoundFail"); }
        }

        public string PrerequisiteAppServerDirectoryFoundFail
        {
            get { return Translate("PrerequisiteAppServerDirectoryFoundFail"); }
        }

        public string PrerequisiteAppServerDirectoryWritableFail(params object[] args)
        {
            return String.Format(Translate("PrerequisiteAppServerDirectoryWritableFail"), args);
        }

        public string PrerequisiteAppServerDirectoryContainsSubdirectoriesFail(params object[] args)
        {
            // One argument, the directory, shown inside the parentheses. The quoted 'backup' is
            // fixed text and no placeholder.
            return String.Format(Translate("PrerequisiteAppServerDirectoryContainsSubdirectoriesFail"), args);
        }

        public string PrerequisiteClientDirectoryContainsSubdirectoriesFail(params object[] args)
        {
            return String.Format(Translate("PrerequisiteClientDirectoryContainsSubdirectoriesFail"), args);
        }

        public string PrerequisiteCurrentVersionDeterminedFail
        {
            get { return Translate("PrerequisiteCurrentVersionDeterminedFail"); }
        }

        public string PrerequisiteCurrentVersionAbove24Fail
        {
            get { return Translate("PrerequisiteCurrentVersionAbove24Fail"); }
        }

        public string PrerequisiteUpdateVersionMoreRecentThanCurrentFail(params object[] args)
        {
            // Two arguments: {0} is the current version and {1} the available update. Passing them
            // the other way round gives a sentence that states the reverse, with no error.
            return String.Format(Translate("PrerequisiteUpdateVersionMoreRecentThanCurrentFail"), args);
        }

        public string PrerequisiteClientDirectoryFoundFail
        {
            get { return Translate("PrerequisiteClientDirectoryFoundFail"); }
        }

        public string PrerequisiteClientDirectoryWritableFail(params object[] args)
        {
            return String.Format(Translate("PrerequisiteClientDirectoryWritableFail"), args);
        }

        public string PrerequisiteDatabaseConnectionAvailableFail
        {
            get { return Translate("PrerequisiteDatabaseConnectionAvailableFail"); }
        }

        public string PrerequisiteSufficientPermissionsOnDataBaseFail
        {
            get { return Translate("PrerequisiteSufficientPermissionsOnDataBaseFail"); }
        }

        public string PrerequisiteSufficientDiskSpaceOnDataBaseServerFail
        {
            get { return Translate("PrerequisiteSufficientDiskSpaceOnDataBaseServerFail"); }
        }

        public string PrerequisiteSufficienetDiskSpaceOnAppServerFail
        {
            get { return Translate("PrerequisiteSufficienetDiskSpaceOnAppServerFail"); }
        }

        public string PrerequisiteUnableToDetermineFreeSpace(params object[] args)
        {
            return String.Format(Translate("PrerequisiteUnableToDetermineFreeSpace"), args);
        }

        public string PrerequisiteActiveNotificationsConfiguredFail
        {
            get { return Translate("PrerequisiteActiveNotificationsConfiguredFail"); }
        }

        public string PrerequisiteNotImplementedYet(params object[] args)
        {
            // One argument naming the test. The method only builds the sentence; passing the test
            // is up to the caller.
            return String.Format(Translate("PrerequisiteNotImplementedYet"), args);
        }

        public string PrerequisiteTestInconclusivePass(params object[] args)
        {
            return String.Format(Translate("PrerequisiteTestInconclusivePass"), args);
        }

        public string PrerequisiteNoVersionFoundSubMessage
        {
            get { return Translate("PrerequisiteNoVersionFoundSubMessage"); }
        }

        public string PrerequisiteMoreThanOnePrerequisiteFailedAndMore(params object[] args)
        {
            // Two arguments: a first failure text and a count of further failures. Passing ("Disk
            // check failed", 2) gives "Disk check failed ... 2 more (see event log)".
            return String.Format(Translate("PrerequisiteMoreThanOnePrerequisiteFailedAndMore"), args);
        }

        public string PrerequisiteMoreThanOnePrerequisiteFailedWithWarningCountReport(params object[] args)
        {
            // Needs three arguments even when the third is empty. Passing only two throws
            // FormatException, because {2} has no value. Since {1}{2} are joined, any spacing
            // between count and extra text must be in the arguments.
            return String.Format(Translate("PrerequisiteMoreThanOnePrerequisiteFailedWithWarningCountReport"), args);
        }

        public string PrerequisiteWarningCount(params object[] args)
        {
            // PrerequisiteWarningCount and PrerequisiteFailureCount each take one count. Passing 0
            // gives "0 warning(s) (see event log)"; the text does not change for zero or one.
            return String.Format(Translate("PrerequisiteWarningCount"), args);
        }

        public string PrerequisiteFailureCount(params object[] args)
        {
            return String.Format(Translate("PrerequisiteFailureCount"), args);
        }

        public string PrerequisiteFmApplicationLogNotFound
        {
            get { return Translate("PrerequisiteFmApplicationLogNotFound"); }
        }

        public string PrerequisiteAppServerServiceCanRestartEventMissing
        {
            get { return Translate("PrerequisiteAppServerServiceCanRestartEventMissing"); }
        }

        public string PrerequisiteAppServerServiceCanRestartDidNotStart
        {
            get { return Translate("PrerequisiteAppServerServiceCanRestartDidNotStart"); }
        }

        public string PrerequisiteAppServerServiceCanRestartDidNotStop
        {
            get { return Translate("PrerequisiteAppServerServiceCanRestartDidNotStop"); }
        }

        public string PrerequisiteAppServerDirectoryHasLockedFiles(params object[] args)
        {
            // One argument, the folder path. The same form is used for
            // PrerequisiteClientDirectoryHasLockedFiles below.
            return String.Format(Translate("PrerequisiteAppServerDirectoryHasLockedFiles"), args);
        }

        public string PrerequisiteClientDirectoryHasLockedFiles(params object[] args)
        {
            return String.Format(Translate("PrerequisiteClientDirectoryHasLockedFiles"), args);
        }

        public string PrerequisiteFmDatabaseBackupFolderError(params object[] args)
        {
            // One argument for the error detail, after "Error validating database backup folder :
            // ". The space before the colon is part of the text.
            return String.Format(Translate("PrerequisiteFmDatabaseBackupFolderError"), args);
        }

        public string PrerequisiteNoFmDatabaseBackupFolderConfigured
        {
            get { return Translate("PrerequisiteNoFmDatabaseBackupFolderConfigured"); }
        }

        public string PrerequisiteRunningTests
        {
            get { return Translate("PrerequisiteRunningTests"); }
        }

        public string PrerequisiteDatabaseNotCloseToMaximumSizeFail
        {
            get { return Translate("PrerequisiteDatabaseNotCloseToMaximumSizeFail"); }
        }

        //********************** Progress Log ****************************
        public string ProgressLogStartAutomaticDownloadAndUpdate(params object[] args)
        {
            // The Progress Log group mostly takes one argument, a version or an error, placed
            // where the matching Define text has {0}.
            return String.Format(Translate("ProgressLogStartAutomaticDownloadAndUpdate"), args);
        }

        public string ProgressLogStartAutomaticDownload(params object[] args)
        {
            return String.Format(Translate("ProgressLogStartAutomaticDownload"), args);
        }

        public string ProgressLogDownloadFailed(params object[] args)
        {
            // One argument after "Error: ". An exception object passed here is formatted through
            // its ToString, not just its message.
            return String.Format(Translate("ProgressLogDownloadFailed"), args);
        }

        public string ProgressLogDownloadSuccessful
        {
            get { return Translate("ProgressLogDownloadSuccessful"); }
        }

        public string ProgressLogStartAutomaticUpdate(params object[] args)
        {
            return String.Format(Translate("ProgressLogStartAutomaticUpdate"), args);
        }

        public string ProgressLogStartManualUpdate(params object[] args)
        {
            return String.Format(Translate("ProgressLogStartManualUpdate"), args);
        }

        public string ProgressLogUpdateSuccess
        {
            get { return Translate("ProgressLogUpdateSuccess"); }
        }

        public string ProgressLogNoInstallationPerformed
        {
            get { return Translate("ProgressLogNoInstallationPerformed"); }
        }

        public string ProgressLogUpdateError
        {
            get { return Translate("ProgressLogUpdateError"); }
        }

        public string ProgressLogUnzip
        {
            get { return Translate("ProgressLogUnzip"); }
        }

        public string ProgressLogPrerequisiteFailed
        {
            // The ProgressLog plain properties are fixed sentences. Their wording is shared with
            // the display texts only where the Define calls above give the same English.
            get { return Translate("ProgressLogPrerequisiteFailed"); }
        }

        public string ProgressLogPrerequisitesOk
        {
            get { return Translate("ProgressLogPrerequisitesOk"); }
        }

        public string ProgressLogPrepareSuccess
        {
            get { return Translate("ProgressLogPrepareSuccess"); }
        }

        public string ProgressLogStartingServer
        {
            get { return Translate("ProgressLogStartingServer"); }
        }

        public string ProgressLogServerRunning
        {
            get { return Translate("ProgressLogServerRunning"); }
        }

        public string ProgressLogServerStartFailed
        {
            get { return Translate("ProgressLogServerStartFailed"); }
        }

        public string ProgressLogInvalidZip
        {
            get { return Translate("ProgressLogInvalidZip"); }
        }

        public string ProgressLogErrorUnzipping
        {
            get { return Translate("ProgressLogErrorUnzipping"); }
        }

        public string ProgressLogRollback
        {
            get { return Translate("ProgressLogRollback"); }
        }

        public string ProgressLogStartClientBackup
        {
            get { return Translate("ProgressLogStartClientBackup"); }
        }

        public string ProgressLogClientBackupDone
        {
            get { return Translate("ProgressLogClientBackupDone"); }
        }

        public string ProgressLogClientBackupNotDone
        {
            get { return Translate("ProgressLogClientBackupNotDone"); }
        }

        public string ProgressLogClientBackupFailed(params object[] args)
        {
            // Client, server and database backup failures each have a one-argument method of this
            // form, with the error after "Error: ".
            return String.Format(Translate("ProgressLogClientBackupFailed"), args);
        }

        public string ProgressLogStartServerBackup
        {
            get { return Translate("ProgressLogStartServerBackup"); }
        }

        public string ProgressLogServerBackupDone
        {
            get { return Translate("ProgressLogServerBackupDone"); }
        }

        public string ProgressLogServerBackupNotDone
        {
            get { return Translate("ProgressLogServerBackupNotDone"); }
        }

        public string ProgressLogServerBackupFailed(params object[] args)
        {
            return String.Format(Translate("ProgressLogServerBackupFailed"), args);
        }

        public string ProgressLogStartDatabaseBackup
        {
            get { return Translate("ProgressLogStartDatabaseBackup"); }
        }

        public string ProgressLogDatabaseBackupDone
        {
            get { return Translate("ProgressLogDatabaseBackupDone"); }
        }

        public string ProgressLogDatabaseBackupNotDone
        {
            get { return Translate("ProgressLogDatabaseBackupNotDone"); }
        }

        public string ProgressLogDatabaseBackupFailed(params object[] args)
        {
            return String.Format(Translate("ProgressLogDatabaseBackupFailed"), args);
        }

        public string ProgressLogStoppingAppserver
        {
            get { return Translate("ProgressLogStoppingAppserver"); }
        }

        public string ProgressLogAppserverStopped
        {
            get { return Translate("ProgressLogAppserverStopped"); }
        }

        public string ProgressLogAppserverDidNotStop
        {
            get { return Translate("ProgressLogAppserverDidNotStop"); }
        }

        public string ProgressLogStoppingAppserverFailed(params object[] args)
        {
            return String.Format(Translate("ProgressLogStoppingAppserverFailed"), args);
        }

        public string ProgressLogLockedFilesInFolder(params object[] args)
        {
            // One argument, the folder, placed straight after "Locked files in folder ". The text
            // adds no separator or quotes around the path.
            return String.Format(Translate("ProgressLogLockedFilesInFolder"), args);
        }

        public string ProgressLogTruncateFolderError(params object[] args)
        {
            return String.Format(Translate("ProgressLogTruncateFolderError"), args);
        }

        public string ProgressLogClientPartialRestoreError(params object[] args)
        {
            // Two arguments, folder then message. ProgressLogAppserverPartialRestoreError below is
            // defined with the same English text but its own key, so the two can be translated
            // apart.
            return String.Format(Translate("ProgressLogClientPartialRestoreError"), args);
        }

        public string ProgressLogClientPartialRestoreSuccess(params object[] args)
        {
            return String.Format(Translate("ProgressLogClientPartialRestoreSuccess"), args);
        }

        public string ProgressLogClientRestoreError(params object[] args)
        {
            // One argument, after "Failed to restore some or all clients: ".
            return String.Format(Translate("ProgressLogClientRestoreError"), args);
        }

        public string ProgressLogClientRestoreSuccess
        {
            get { return Translate("ProgressLogClientRestoreSuccess"); }
        }

        public string ProgressLogClientUpdateFailed(params object[] args)
        {
            return String.Format(Translate("ProgressLogClientUpdateFailed"), args);
        }

        public string ProgressLogAppserverUpdateFailed(params object[] args)
        {
            return String.Format(Translate("ProgressLogAppserverUpdateFailed"), args);
        }

        public string ProgressLogAppserverPartialRestoreError(params object[] args)
        {
            // Two arguments: {0} is the folder and {1} the message.
            return String.Format(Translate("ProgressLogAppserverPartialRestoreError"), args);
        }

        public string ProgressLogAppserverRestoreSuccess
        {
            get { return Translate("ProgressLogAppserverRestoreSuccess"); }
        }

        public string ProgressLogAppserverRestoreFailure(params object[] args)
        {
            return String.Format(Translate("ProgressLogAppserverRestoreFailure"), args);
        }

        public string ProgressLogDownloadStarting(params object[] args)
        {
            return String.Format(Translate("ProgressLogDownloadStarting"), args);
        }

        public string ProgressLogInstallUpdateError(params object[] args)
        {
            return String.Format(Translate("ProgressLogInstallUpdateError"), args);
        }

        public string ProgressLogUpdateRolledback
        {
            get { return Translate("ProgressLogUpdateRolledback"); }
        }

        public string ProgressLogUpdateDownloadFailed
        {
            get { return Translate("ProgressLogUpdateDownloadFailed"); }
        }

        public string ProgressLogStartExtensions
        {
            get { return Translate("ProgressLogStartExtensions"); }
        }

        public string ProgressLogLocalUpdateIsNullAfterSuccessfulDownload
        {
            get { return Translate("ProgressLogLocalUpdateIsNullAfterSuccessfulDownload"); }
        }

        public string ProgressLogExtensionStart(params object[] args)
        {
            // One count. Passing 0 gives "Starting to process 0 extension(s)"; the text has no
            // separate wording for zero.
            return String.Format(Translate("ProgressLogExtensionStart"), args);
        }

        public string ProgressLogStartingToInstallExtension(params object[] args)
        {
            // Two arguments, name then version. The version is placed inside parentheses by the
            // text itself.
            return String.Format(Translate("ProgressLogStartingToInstallExtension"), args);
        }

        public string ProgressLogExtensionInstallFailed(params object[] args)
        {
            return String.Format(Translate("ProgressLogExtensionInstallFailed"), args);
        }

        public string ProgressLogExtensionInstallCompleted
        {
            get { return Translate("ProgressLogExtensionInstallCompleted"); }
        }

        public string ProgressLogInstallExtensionsResult(params object[] args)
        {
            // Two counts: installed first, failed second.
            return String.Format(Translate("ProgressLogInstallExtensionsResult"), args);
        }

        public string ProgressLogUnlockClientExeFile
        {
            get { return Translate("ProgressLogUnlockClientExeFile"); }
        }

        //********************** m95to96 ****************************
        public string M96DeleteProgress(params object[] args)
        {
            // Two counts: deleted so far for {0} and total for {1}. Passing (250, 1000) gives
            // "Deleting old M9.6 messages. Deleted 250 of 1000".
            return String.Format(Translate("M96DeleteProgress"), args);
        }

        public string M96RebuildingIndexes
        {
            // The other M96 members are plain properties with fixed texts and no arguments.
            get { return Translate("M96RebuildingIndexes"); }
        }

        public string M96Preparing
        {
            get { return Translate("M96Preparing"); }
        }

        public string M96Done
        {
            get { return Translate("M96Done"); }
        }

        //********************** Backups ****************************
        public string BackupProgressRestoringDatabase(params object[] args)
        {
            // Each Backups method takes one argument, the database name, placed after the fixed
            // verb phrase.
            return String.Format(Translate("BackupProgressRestoringDatabase"), args);
        }

        public string BackupProgressRestoringLog(params object[] args)
        {
            return String.Format(Translate("BackupProgressRestoringLog"), args);
        }

        public string BackupProgressBackingUpDatabase(params object[] args)
        {
            return String.Format(Translate("BackupProgressBackingUpDatabase"), args);
        }

        public string BackupProgressBackingUpLog(params object[] args)
        {
            return String.Format(Translate("BackupProgressBackingUpLog"), args);
        }

        public string BackupProgressVerify
        {
            // The only Backups member that takes no argument.
            get { return Translate("BackupProgressVerify"); }
        }

        //********************** Extensions Manager ****************************

        public string LogExtensionDeleted(params object[] args)
        {
            // Square brackets around {0} are literal, so the name appears as [name]. Only the
            // braces are replaced.
            return String.Format(Translate("LogExtensionDeleted"), args);
        }

        public string LogDownloadedExtensionIsNotValid(params object[] args)
        {
            // One argument, the extension name, shown inside literal square brackets.
            return String.Format(Translate("LogDownloadedExtensionIsNotValid"), args);
        }

        //********************** Common Strings ********************************

        public string CommonToday
        {
            // The Common group holds plain, reusable captions. CommonCloseBtn returns the text
            // defined for its own key, which does not have to match the member's name.
            get { return Translate("CommonToday"); }
        }

        public string CommonCloseBtn
        {
            get { return Translate("CommonCloseBtn"); }
        }

        public string CommonCancelBtn
        {
            get { return Translate("CommonCancelBtn"); }
        }

        //********************** MetaUpdaterRunner ****************************

        public string MetaupdaterMetaUpdateUpdated
        {
            // A single plain text with no placeholder, so it cannot say which version was
            // installed.
            get { return Translate("MetaupdaterMetaUpdateUpdated"); }
        }

        //********************** Active notifications class ****************************

        public string ActiveNotificationsOfficeName
        {
            // The Active notifications group holds plain field captions only. None of them formats
            // a value; the caller places each value next to its caption.
            get { return Translate("ActiveNotificationsOfficeName"); }
        }

        public string ActiveNotificationsHerId
        {
            get { return Translate("ActiveNotificationsHerId"); }
        }

        public string ActiveNotificationsOfficePhone
        {
            get { return Translate("ActiveNotificationsOfficePhone"); }
        }

        public string ActiveNotificationsOfficeIpAddress
        {
            get { return Translate("ActiveNotificationsOfficeIpAddress"); }
        }

        public string ActiveNotificationsFailureMessage
        {
            // The last member of the class. Its key is the last one defined in the static
            // constructor.
            get { return Translate("ActiveNotificationsFailureMessage"); }
        }
    }
}
