/*
 * Main window view model that keeps the shell in sync with the navigator and background work. The
 * constructor stores its services, sets the busy indicator from the current job count, subscribes
 * to events and wires the sidebar commands to the four Show methods. Each Show method closes every
 * open view and navigates to a view model pair that is created on first use and reused afterwards.
 * NavigatorCurrentChanged mirrors the navigator's content and popup stack into ContentView and
 * Popups, and decides which view is active. Errors reported through
 * IUnhandledExceptionErrorHandler are logged, shown to the user and rethrown when an exception is
 * present.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using VALMEBEX.Update.Common.Framework.Logging;
using VALMEBEX.Update.Common.Framework.Models;
using VALMEBEX.Update.Common.UI.Framework;
using VALMEBEX.Update.UI.Framework;
using System.Windows;
using System.Windows.Threading;
using Version = System.Version;

namespace VALMEBEX.Update.UI.ViewModel
{
    public class MainViewModel : ViewModelBase<MainViewModel>, IUnhandledExceptionErrorHandler
    {
        string titleBarText;
        UIElement contentView;
        ObservableCollection<Popup> popups;
        UIElement bannerView;
        Visibility busyVisibility;
        string busyMessage;

        public string TitleBarText
        {
            get { return titleBarText; }
            set
            { titleBarText = value; RaisePropertyChanged(x => x.TitleBarText); }
        }

        public UIElement ContentView
        {
            get { return contentView; }
            set { contentView = value; RaisePropertyChanged(x => x.ContentView); }
        }

        public ObservableCollection<Popup> Popups
        {
            get { return popups; }
            set { popups = value; RaisePropertyChanged(x => x.Popups); }
        }

        public UIElement BannerView
        {
            get { return bannerView; }
            set { bannerView = value; RaisePropertyChanged(x => x.BannerView); }
        }

        public Visibility BusyVisibility
        {
            get { return busyVisibility; }
            set { busyVisibility = value; RaisePropertyChanged(x => x.BusyVisibility); }
        }

        public string BusyMessage
        {
            get { return busyMessage; }
            set { busyMessage = value; RaisePropertyChanged(x => x.BusyMessage); }
        }

        readonly IViewNavigator navigator;
        readonly IViewAndModelProvider provider;
        readonly IBackgroundWorkStatistics backgroundWorkStatistics;
        readonly IUnhandledExceptionManager unhandledExceptionManager;
        readonly ILog log;

        /// <summary>
        /// Wraps one navigator popup for binding. Its identity is the ViewAndViewModel it was built
        /// from, which NavigatorCurrentChanged uses to match wrappers with the navigator's popup
        /// list.
        /// </summary>
        public class Popup : ViewModelBase<Popup>
        {
            bool isTopmost;
            public ViewAndViewModel ViewAndViewModel { get; private set; }
            public UIElement View { get { return ViewAndViewModel.View; } }
            public object ViewModel { get { return ViewAndViewModel.UntypedViewModel; } }
            public string Highlight { get; private set; }
            public bool IsMaximized { get; private set; }
            public bool IsTopmost
            {
                get { return isTopmost; }
                set { isTopmost = value; RaisePropertyChanged(x => x.IsTopmost); }
            }

            /// <summary>
            /// Highlight is "message" only for MessageBoxViewModel popups and empty otherwise.
            /// IsMaximized is true only when the view is a UserControl whose Tag equals the string
            /// "Maximized"; calling Equals on the literal keeps a null Tag from throwing.
            /// </summary>
            public Popup(ViewAndViewModel viewAndViewModel)
            {
                ViewAndViewModel = viewAndViewModel;
                Highlight = viewAndViewModel.UntypedViewModel is MessageBoxViewModel ? "message" : "";
                IsMaximized = viewAndViewModel.View is System.Windows.Controls.UserControl && "Maximized".Equals(((System.Windows.Controls.UserControl)viewAndViewModel.View).Tag);
            }
        }

        public UIElement SidebarView { get { return sidebar.View; } }

        /// <summary>
        /// Created once in the constructor, so SidebarView always has a view to return.
        /// </summary>
        readonly ViewAndViewModel<SidebarViewModel> sidebar;
        /// <summary>
        /// Created lazily by the matching Show method and then kept, so revisiting a page reuses
        /// the same view model instead of building a new one.
        /// </summary>
        ViewAndViewModel<StatusViewModel> statusView;
        ViewAndViewModel<HistoryViewModel> historyView;
        ViewAndViewModel<SettingsViewModel> settingsView;
        ViewAndViewModel<AdvancedSettingsViewModel> advancedSettingsView;

        public MainViewModel(IViewNavigator navigator, IViewAndModelProvider provider, IBackgroundWorkStatistics backgroundWorkStatistics, IUnhandledExceptionManager unhandledExceptionManager, IStatusModel statusModel, ILog log)
        {
            this.navigator = navigator;
            this.provider = provider;
            this.backgroundWorkStatistics = backgroundWorkStatistics;
            this.unhandledExceptionManager = unhandledExceptionManager;
            this.log = log;

            // Passing the statistics object as sender lets the event handler fill BusyVisibility
            // and BusyMessage before any job-count event has fired.
            BackgroundWorkStatisticsNumberOfBackgroundJobsChanged(backgroundWorkStatistics, null);
            RegisterEventHandlers();
            TitleBarText = I18N.UiTitleBar(GetVersion());
            Popups = new ObservableCollection<Popup>();
            
            sidebar = provider.For<SidebarViewModel>();
            var sidebarViewModel = sidebar.ViewModel;
            sidebarViewModel.SetShowUpdateStatusCommand(ShowUpdateStatus);
            sidebarViewModel.SetChangeSettingsCommand(ShowChangeSetting);
            sidebarViewModel.SetChangeAdvancedSettingsCommand(ShowAdvancedSetting);
            sidebarViewModel.SetShowHistoryCommand(ShowHistory);

            // With no current version, the user sees a message and shutdown is requested;
            // returning here skips ShowUpdateStatus, so no page is opened.
            if (statusModel.GetCurrentFmVersion() == null)
            {
                MessageBox.Show(I18N.StatusEreseptNotInstalled);
                System.Windows.Application.Current.Shutdown();
                return;
            }

            ShowUpdateStatus();
        }

        /// <summary>
        /// Like the other Show methods, this clears the navigator first, so the requested page is
        /// shown with no popups or earlier pages on top of it.
        /// </summary>
        private void ShowHistory()
        {
            navigator.CloseAll();
            if (historyView == null)
            {
                historyView = provider.For<HistoryViewModel>();
            }
            navigator.NavigateTo(historyView, vm => vm.Initialize());
        }

        private void ShowChangeSetting()
        {
            navigator.CloseAll();
            if (settingsView == null)
            {
                settingsView = provider.For<SettingsViewModel>();
            }
            navigator.NavigateTo(settingsView, vm => vm.Initialize());
        }

        private void ShowAdvancedSetting()
        {
            navigator.CloseAll();
            if (advancedSettingsView == null)
            {
                advancedSettingsView = provider.For<AdvancedSettingsViewModel>();
            }
            navigator.NavigateTo(advancedSettingsView, vm => vm.Initialize());
        }

        private void ShowUpdateStatus()
        {
            navigator.CloseAll();
            if (statusView == null)
            {
                statusView = provider.For<StatusViewModel>();
            }

            // The second callback hands UnregisterEventHandlers to the navigator; when it runs is
            // up to the navigator. The remote refresh follows navigation and runs on every visit,
            // not just the first.
            navigator.NavigateTo(statusView, 
                                 vm => vm.Initialize(), 
                                 vm => vm.UnregisterEventHandlers());
            
            statusView.ViewModel.RefreshRemoteUpdates();
        }

        private Version GetVersion()
        {
            // Uses the assembly of the runtime type's module, so the title shows that assembly's
            // version.
            return GetType().Module.Assembly.GetName().Version;
        }

        /// <summary>
        /// The user sees the same generic title and message for both error paths; the result's own
        /// title, message and details reach only the log through UnhandledError.
        /// </summary>
        public void ProcessUnhandledError(IResult result)
        {
            HandleError(I18N.UiUnhandledExceptionTitle, I18N.UiUnhandledExceptionMessage, result.Exception, new UnhandledError(result.ErrorTitle, result.ErrorMessage, result.ErrorDetails, result.Exception));
        }

        public void ProcessApplicationDispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
        {
            HandleError(I18N.UiUnhandledExceptionTitle, I18N.UiUnhandledExceptionMessage, e.Exception, new UnhandledException(e.Exception));
        }

        /// <summary>
        /// Logs first, then blocks on the message box. When an exception is given, it is rethrown
        /// wrapped in a new Exception, so it keeps propagating after the user has seen the message;
        /// a null exception ends handling here.
        /// </summary>
        private void HandleError(string title, string message, Exception exception, TraceEventBase traceEvent)
        {
            log.Trace(traceEvent, false);
            MessageBox.Show(message, title);
            if (exception != null)
                throw new Exception("Unhandled exception", exception);
        }

        /// <summary>
        /// Ignores senders that are not IBackgroundWorkStatistics. Example: 0 jobs gives Hidden,
        /// which still keeps the layout space, and 2 jobs gives Visible with the current job's
        /// description.
        /// </summary>
        void BackgroundWorkStatisticsNumberOfBackgroundJobsChanged(object sender, EventArgs e)
        {
            var statistics = sender as IBackgroundWorkStatistics;
            if (statistics != null)
            {
                BusyVisibility = statistics.NumberOfBackgroundJobs == 0 ? Visibility.Hidden : Visibility.Visible;
                BusyMessage = statistics.CurrentJobDescription;
            }
        }

        void NavigatorCurrentChanged(object sender, EventArgs e)
        {
            ContentView = navigator.Current == null ? null : navigator.Current.View;
            // The snapshot is compared by Contains and ==, so wrappers are matched to navigator
            // popups by ViewAndViewModel rather than by wrapper.
            var popupsToShow = navigator.Popups.ToList();

            // The ToList copy is needed because Popups is changed inside the loop. Surviving
            // wrappers keep their place, and new popups are appended in navigator order.
            foreach (var item in Popups.Where(item => !popupsToShow.Contains(item.ViewAndViewModel)).ToList())
            {
                Popups.Remove(item);
            }
            foreach (var popup in popupsToShow)
            {
                if (!Popups.Where(item => item.ViewAndViewModel == popup).Any())
                {
                    Popups.Add(new Popup(popup));
                }
            }
            // Walks from the last popup back to the first, so only the last one becomes topmost
            // and active. Example: with popups A and B, B is topmost and active, A is not, and the
            // main content is inactive.
            var isTopmost = true;
            foreach (var popup in Popups.Reverse())
            {
                popup.IsTopmost = isTopmost;
                var viewModel = popup.ViewModel as IViewModel;
                if (viewModel != null)
                {
                    viewModel.IsViewActive = isTopmost;
                }
                isTopmost = false;
            }

            // After the loop, isTopmost is still true only when there are no popups, so the main
            // content's view model is active only with no popup open.
            if (navigator.Current != null && navigator.Current.UntypedViewModel is IViewModel)
            {
                ((IViewModel)navigator.Current.UntypedViewModel).IsViewActive = isTopmost;
            }
        }

        /// <summary>
        /// Also called from the constructor. UnregisterEventHandlers undoes these three
        /// subscriptions in reverse order.
        /// </summary>
        public void RegisterEventHandlers()
        {
            unhandledExceptionManager.RegisterErrorHandler(this);
            
            backgroundWorkStatistics.NumberOfBackgroundJobsChanged += BackgroundWorkStatisticsNumberOfBackgroundJobsChanged;

            navigator.CurrentChanged += NavigatorCurrentChanged;
        }

        public void UnregisterEventHandlers()
        {
            navigator.CurrentChanged -= NavigatorCurrentChanged;

            backgroundWorkStatistics.NumberOfBackgroundJobsChanged -= BackgroundWorkStatisticsNumberOfBackgroundJobsChanged;

            unhandledExceptionManager.UnregisterErrorHandler(this);
        }

    }
}
