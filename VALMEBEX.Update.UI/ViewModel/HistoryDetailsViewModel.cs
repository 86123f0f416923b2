/*
 * Shows the step-by-step progress log of one past update. Initialize takes an entry from the
 * history list, builds a title from its version and date text, and loads that entry's log items
 * from the history model by id. Each item is wrapped in a display row with localized status text
 * and formatted time. Close hands this instance to the navigator to close its view.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using VALMEBEX.Update.Common.DataObjects;
using VALMEBEX.Update.Common.Framework.Models;
using VALMEBEX.Update.Common.UI.Framework;
using VALMEBEX.Update.Common.Framework.I18N;

namespace VALMEBEX.Update.UI.ViewModel
{
    public class HistoryDetailsViewModel : ViewModelBase<HistoryDetailsViewModel>
    {
        private readonly IHistoryModel historyModel;
        private readonly IViewNavigator viewNavigator;
        private ObservableCollection<UpdateHistoryDetailItem> items;
        private string title;

        public ObservableCollection<UpdateHistoryDetailItem> Items
        {
            get { return items; }
            set
            {
                items = value;
                RaisePropertyChanged(x => x.Items);
            }
        }

        public string Title
        {
            get { return title; }
            set
            {
                title = value;
                RaisePropertyChanged(x => x.Title);
            }
        }

        public HistoryDetailsViewModel(IHistoryModel historyModel, IViewNavigator viewNavigator)
        {
            this.historyModel = historyModel;
            this.viewNavigator = viewNavigator;

        }

        /// <summary>
        /// Items is replaced with a new collection rather than cleared, so the view rebinds through
        /// the Items change notification. Calling Initialize again swaps in another entry's log.
        /// </summary>
        public void Initialize(HistoryViewModel.UpdateHistoryItem progressLog)
        {
            Title = I18N.HistoryDetailsTitle(progressLog.Version, progressLog.DateText);
            Items = new ObservableCollection<UpdateHistoryDetailItem>(historyModel.GetProgressLogItems(progressLog.Id).Select(l => new UpdateHistoryDetailItem(l)));
        }

        public void Close()
        {
            viewNavigator.Close<HistoryDetailsViewModel>(this);
        }

        /// <summary>
        /// One row of the details list. Its status text is resolved once at construction, so it
        /// reflects the language active at that moment.
        /// </summary>
        public class UpdateHistoryDetailItem
        {
            public UpdateHistoryDetailItem(ProgressLogItem progressLog)
            {
                Text = progressLog.Text;
                Status = ProgressStatusText(progressLog.Status);
                Time = progressLog.Time;
            }

            /// <summary>
            /// Any status outside the five listed falls to the default case and gets the
            /// unknown-status text instead of throwing.
            /// </summary>
            private static string ProgressStatusText(ProgressLogItem.ProgressLogItemType status)
            {
                var i18nProperties = I18NProperties.Instance;
                switch (status)
                {
                    case ProgressLogItem.ProgressLogItemType.Start:
                        return i18nProperties.HistoryDetailsStatusStart;
                    case ProgressLogItem.ProgressLogItemType.Progress:
                        return i18nProperties.HistoryDetailsStatusProgress;
                    case ProgressLogItem.ProgressLogItemType.Warning:
                        return i18nProperties.HistoryDetailsStatusWarning;
                    case ProgressLogItem.ProgressLogItemType.Error:
                        return i18nProperties.HistoryDetailsStatusError;
                    case ProgressLogItem.ProgressLogItemType.End:
                        return i18nProperties.HistoryDetailsStatusEnd;
                    default:
                        return i18nProperties.HistoryDetailsStatusUnknown;
                }
            }

            public string Text { get; set; }
            public DateTime Time { get; set; }
            public string Status { get; set; }
            /// <summary>
            /// Two-digit day and month, four-digit year, 24-hour hour and minute, no seconds. In a
            /// .NET custom format, '/' and ':' are replaced by the current culture's date and time
            /// separators.
            /// </summary>
            public string TimeText
            {
                get { return Time.ToString("dd/MM/yyyy HH:mm"); }
            }
        }
    }
}
