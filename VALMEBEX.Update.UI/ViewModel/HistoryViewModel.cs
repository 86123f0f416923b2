/*
 * Holds the state of the update history screen and opens the details of one run. Initialize reads
 * every progress log from the history model and wraps each one in an UpdateHistoryItem, which
 * turns its fields into display strings. It then clears the selection. Setting SelectedItem also
 * reports CanViewDetails, so controls bound to it follow the selection. ViewDetails hands the
 * chosen item to a HistoryDetailsViewModel that the provider creates and the navigator shows.
 * Items stays null until Initialize runs, because the constructor does not set it.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using VALMEBEX.Update.Common.DataObjects;
using VALMEBEX.Update.Common.Framework.I18N;
using VALMEBEX.Update.Common.Framework.Models;
using VALMEBEX.Update.Common.UI.Framework;
using VALMEBEX.Update.UI.Framework;

namespace VALMEBEX.Update.UI.ViewModel
{
    /// <summary>
    /// The list of update runs, newest first, and the details of the selected one.
    /// </summary>
    public class HistoryViewModel : ViewModelBase<HistoryViewModel>
    {
        private readonly IHistoryModel historyModel;
        private readonly IViewNavigator viewNavigator;
        private readonly IViewAndModelProvider provider;
        private ObservableCollection<UpdateHistoryItem> items;
        private UpdateHistoryItem selectedItem;

        public ObservableCollection<UpdateHistoryItem> Items
        {
            get { return items; }
            set
            {
                items = value;
                RaisePropertyChanged(x => x.Items);
            }
        }

        public UpdateHistoryItem SelectedItem
        {
            get { return selectedItem; }
            set
            {
                selectedItem = value;
                RaisePropertyChanged(x => x.SelectedItem);
                // CanViewDetails is computed from selectedItem. Without this notification,
                // bindings to it would keep the value from the previous selection.
                RaisePropertyChanged(x => x.CanViewDetails);
            }
        }

        public bool CanViewDetails
        {
            get { return selectedItem != null; }
        }

        public HistoryViewModel(IHistoryModel historyModel, IViewNavigator viewNavigator, IViewAndModelProvider provider)
        {
            this.historyModel = historyModel;
            this.viewNavigator = viewNavigator;
            this.provider = provider;
        }

        public void Initialize()
        {
            Items = new ObservableCollection<UpdateHistoryItem>(historyModel.GetAllProgressLogs().Select(l => new UpdateHistoryItem(l)));
            // Clears any selection left from an earlier visit. Going through the setter also sets
            // CanViewDetails back to false.
            SelectedItem = null;
        }

        /// <summary>
        /// Opens the details of the selected run above the history; its Close button returns here.
        /// </summary>
        public void ViewDetails()
        {
            // The item is copied into a local, so the lambda works on the item selected when
            // ViewDetails was called, even if it runs after SelectedItem has changed.
            var item = SelectedItem;
            viewNavigator.NavigateTo(provider.For<HistoryDetailsViewModel>(), vm => vm.Initialize(item));
        }

        public class UpdateHistoryItem
        {
            public UpdateHistoryItem(ProgressLog progressLog)
            {
                var i18nProperties = I18NProperties.Instance;
                Id = progressLog.Id;
                // Extension runs carry no version.
                Version = progressLog.Version != null ? progressLog.Version.ToString() : i18nProperties.HistoryExtensionVersionMarker;
                Date = progressLog.Started;
                Type = progressLog.IsManualUpdate ? i18nProperties.HistoryTypeManual : i18nProperties.HistoryTypeAutomatic;
                // Only a Success of exactly true shows as success; every other value shows as
                // failed.
                Status = progressLog.Success == true ? i18nProperties.HistoryStatusSuccess : i18nProperties.HistoryStatusFailed;
                Action = ActionText(progressLog.Action);
            }

            private static string ActionText(UpdaterAction action)
            {
                var i18nProperties = I18NProperties.Instance;
                switch (action)
                {
                    case UpdaterAction.DownloadAndInstall:
                        return i18nProperties.HistoryActionBoth;
                    case UpdaterAction.InstallOnly:
                        return i18nProperties.HistoryActionInstall;
                    case UpdaterAction.DownloadOnly:
                        return i18nProperties.HistoryActionDownload;
                    default:
                        // Actions other than these three show an empty cell instead of throwing.
                        return string.Empty;
                }
            }

            public Guid Id { get; set; }
            public string Version { get; set; }
            public DateTime Date { get; set; }
            public string Type { get; set; }
            public string Status { get; set; }
            public string Action { get; set; }

            /// <summary>
            /// Same form as the details' TimeText.
            /// </summary>
            public string DateText
            {
                // In a custom format, "/" stands for the current culture's date separator, so the
                // output can differ by culture. HH is the 24-hour clock, so half past two in the
                // afternoon shows as 14:30.
                get { return Date.ToString("dd/MM/yyyy HH:mm"); }
            }
        }
    }
}
