using System;
using System.Collections.Generic;
using System.Linq;
using VALMEBEX.Update.Common.UI.Framework;

namespace VALMEBEX.Update.UI.ViewModel
{
    /// <summary>
    /// The progress dialog: a main text, the progress lines below it, Cancel while the work allows
    /// it and Close once it is done. The static methods reach the dialog shown last, so models
    /// that know no dialog can report to it and be cancelled from it.
    /// </summary>
    public class ProgressViewModel : ViewModelBase<ProgressViewModel>
    {
        private static ProgressViewModel shown;
        private static readonly List<Action> cancelHandlers = new List<Action>();

        private readonly IViewNavigator navigator;
        private readonly List<string> lines = new List<string>();
        private bool lastLineReplaceable;
        private string mainText;
        private bool showSubText;
        private bool canCancel;
        private bool canClose;

        public string MainText
        {
            get { return mainText; }
            set { mainText = value; RaisePropertyChanged(x => x.MainText); }
        }

        public bool ShowSubText
        {
            get { return showSubText; }
            set { showSubText = value; RaisePropertyChanged(x => x.ShowSubText); }
        }

        public string SubText
        {
            get { return string.Join("\n", lines); }
        }

        public bool CanCancel
        {
            get { return canCancel; }
            set { canCancel = value; RaisePropertyChanged(x => x.CanCancel); }
        }

        public bool CanClose
        {
            get { return canClose; }
            set { canClose = value; RaisePropertyChanged(x => x.CanClose); }
        }

        public ProgressViewModel(IViewNavigator navigator)
        {
            this.navigator = navigator;
            shown = this;
        }

        /// <summary>
        /// Runs the work on another thread; the dialog can be closed when it has ended.
        /// </summary>
        public void ExecuteInBackground(Action run)
        {
            ExecuteInBackground(run, result =>
            {
                CanCancel = false;
                CanClose = true;
            });
        }

        public void Cancel()
        {
            foreach (var handler in cancelHandlers.ToList())
            {
                handler();
            }
        }

        public void Close()
        {
            if (shown == this)
            {
                shown = null;
            }
            navigator.Close(this);
        }

        /// <summary>
        /// A null text leaves that text as it is. A line reported with replaceLast (a percentage)
        /// overwrites the line before it when that was one too, so a download shows one line.
        /// </summary>
        public static void ReportProgress(string subText, string mainText, bool replaceLast)
        {
            var dialog = shown;
            if (dialog == null)
            {
                return;
            }
            if (mainText != null)
            {
                dialog.MainText = mainText;
            }
            if (subText != null)
            {
                if (replaceLast && dialog.lastLineReplaceable)
                {
                    dialog.lines[dialog.lines.Count - 1] = subText;
                }
                else
                {
                    dialog.lines.Add(subText);
                }
                dialog.lastLineReplaceable = replaceLast;
                dialog.RaisePropertyChanged(x => x.SubText);
            }
        }

        public static void SetCanCancel(bool canCancel)
        {
            if (shown != null)
            {
                shown.CanCancel = canCancel;
            }
        }

        public static void RegisterCancelHandler(Action handler)
        {
            if (!cancelHandlers.Contains(handler))
            {
                cancelHandlers.Add(handler);
            }
        }

        public static void UnregisterCancelHandler(Action handler)
        {
            cancelHandlers.Remove(handler);
        }
    }
}
