/*
 * Holds the sidebar's navigation state: four enable flags, one for each sidebar command, plus the
 * visibility of the advanced-settings entry. Each command method disables its own flag, enables
 * the other three, then calls the action registered for it through the matching Set...Command
 * method, so those setters must run before the commands are used. On the navigator's
 * CurrentChanged event all four flags turn off while a ProgressViewModel is current and back on
 * otherwise. ButtonInfo is a separate change-notifying holder for a button's title, command and
 * state flags.
 */
using System;
using System.Windows;
using VALMEBEX.Update.Common.UI.Framework;

namespace VALMEBEX.Update.UI.ViewModel
{
    public class ButtonInfo : NotifyPropertyChangedBase<ButtonInfo>
    {
        private string title;
        public string Title
        {
            get { return title; }
            set { title = value; RaisePropertyChanged(x => x.Title); }
        }

        private ActionCommand command;
        public ActionCommand Command
        {
            get { return command; }
            set { command = value; RaisePropertyChanged(x => x.Command); }
        }

        private bool isdefault;
        public bool IsDefault
        {
            get { return isdefault; }
            set { isdefault = value; RaisePropertyChanged(x => x.IsDefault); }
        }
        private bool iscancel;
        public bool IsCancel
        {
            get { return iscancel; }
            set { iscancel = value; RaisePropertyChanged(x => x.IsCancel); }
        }

        private bool isenabled;
        public bool IsEnabled
        {
            get { return isenabled; }
            set { isenabled = value; RaisePropertyChanged(x => x.IsEnabled); }
        }
    }

    public class SidebarViewModel : ViewModelBase<SidebarViewModel>
    {
        private readonly IViewNavigator navigator;

        private bool canShowUpdateStatus;

        public bool CanShowUpdateStatus
        {
            get { return canShowUpdateStatus; }
            set
            {
                canShowUpdateStatus = value;
                RaisePropertyChanged(x => x.CanShowUpdateStatus);
            }
        }

        private bool canChangeSettings;

        public bool CanChangeSettings
        {
            get { return canChangeSettings; }
            set
            {
                canChangeSettings = value;
                RaisePropertyChanged(x => x.CanChangeSettings);
            }
        }

        private bool canChangeAdvancedSettings;

        public bool CanChangeAdvancedSettings
        {
            get { return canChangeAdvancedSettings; }
            set
            {
                canChangeAdvancedSettings = value;
                RaisePropertyChanged(x => x.CanChangeAdvancedSettings);
            }
        }

        /// <summary>
        /// Starts as Hidden, but the constructor always replaces it with Visible or Collapsed.
        /// </summary>
        private Visibility showAdvancedSettingsVisibility = Visibility.Hidden;

        public Visibility ShowAdvancedSettingsVisibility
        {
            get { return showAdvancedSettingsVisibility; }
            set
            {
                showAdvancedSettingsVisibility = value;
                RaisePropertyChanged(x => x.ShowAdvancedSettingsVisibility);
            }
        }

        private bool canShowHistory;

        public bool CanShowHistory
        {
            get { return canShowHistory; }
            set
            {
                canShowHistory = value;
                RaisePropertyChanged(x => x.CanShowHistory);
            }
        }

        public SidebarViewModel(IViewNavigator navigator)
        {
            // Runs before navigator is assigned, since it reads only the command-line arguments.
            DetermineAdvancedSettingsVisibility();
            this.navigator = navigator;
            // The four flags stay false until the first CurrentChanged, since nothing else sets
            // them here.
            navigator.CurrentChanged += NavigatorOnCurrentChanged;
        }

        private void DetermineAdvancedSettingsVisibility()
        {
            var commandLineArguments = Environment.GetCommandLineArgs();

            const string showAdvancedConfigurationParameterUpperCase = "-SHOWADVANCEDCONFIGURATION";

            // Each whole argument is compared without regard to case; for example
            // "-showAdvancedConfiguration" upper-cases to the constant and matches, while
            // "-ShowAdvancedConfiguration=1" does not.
            var showAdvancedSettings = Array.Exists(commandLineArguments, s => s.ToUpperInvariant() == showAdvancedConfigurationParameterUpperCase);

            ShowAdvancedSettingsVisibility = showAdvancedSettings ? Visibility.Visible : Visibility.Collapsed;
        }

        private void NavigatorOnCurrentChanged(object sender, EventArgs eventArgs)
        {
            // True when nothing is current or the current view model is not a ProgressViewModel;
            // while a progress dialog is current it is false and every sidebar command is
            // disabled.
            var showUpdateCommand = !(navigator.Current != null && navigator.Current.UntypedViewModel is ProgressViewModel);

            // All four flags are reset together, so a command's own flag, turned off by
            // SetCurrentCommand, comes back on at the next CurrentChanged.
            CanChangeSettings = CanChangeAdvancedSettings = CanShowUpdateStatus = CanShowHistory = showUpdateCommand;
        }

        public void ShowUpdateStatus()
        {
            // SetShowUpdateStatusCommand must have been called first, as the action is invoked
            // with no null check.
            SetCurrentCommand(false, true, true, true);
            showUpdateStatusAction();
        }

        public void ChangeSettings()
        {
            SetCurrentCommand(true, false, true, true);
            changeSettingsAction();
        }

        public void ChangeAdvancedSettings()
        {
            SetCurrentCommand(true, true, false, true);
            changeAdvancedSettingsAction();
        }

        public void ShowHistory()
        {
            SetCurrentCommand(true, true, true, false);
            showHistoryAction();
        }

        /// <summary>
        /// Set by the Set...Command methods and invoked by the matching command method; each setter
        /// replaces any earlier action.
        /// </summary>
        private Action showUpdateStatusAction;
        private Action changeSettingsAction;
        private Action changeAdvancedSettingsAction;
        private Action showHistoryAction;

        public void SetShowUpdateStatusCommand(Action action)
        {
            showUpdateStatusAction = action;
        }
        public void SetChangeSettingsCommand(Action action)
        {
            changeSettingsAction = action;
        }
        public void SetChangeAdvancedSettingsCommand(Action action)
        {
            changeAdvancedSettingsAction = action;
        }
        public void SetShowHistoryCommand(Action action)
        {
            showHistoryAction = action;
        }

        /// <summary>
        /// Each argument is the new enabled state of one command, in the order update status,
        /// settings, advanced settings, history; callers pass false only for the command being run.
        /// </summary>
        private void SetCurrentCommand(bool updateStatus = true, bool changeSettings = true, bool changeAdvancedSettings = true, bool showHistory = true)
        {
            CanShowUpdateStatus = updateStatus;
            CanChangeSettings = changeSettings;
            CanChangeAdvancedSettings = changeAdvancedSettings;
            CanShowHistory = showHistory;
        }
    }
}
