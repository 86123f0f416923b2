/*
 * Opens ProgressViewModel dialogs through the navigator in three ways: with work run in the
 * background and an optional completion callback, with work run on the calling thread and the
 * dialog closed afterwards, or empty, to be closed later. Each call builds a new view and view
 * model and sets the main text and sub-text flag before navigating. Only the empty dialog is
 * remembered, in a single field.
 */
using System;
using VALMEBEX.Update.Common.UI.Framework;
using VALMEBEX.Update.UI.Framework;
using VALMEBEX.Update.UI.ViewModel;

namespace VALMEBEX.Update.UI.Presenters
{
    public class ProgressPresenter : IProgressPresenter
    {
        private readonly IViewNavigator navigator;
        private readonly IViewAndModelProvider provider;

        public ProgressPresenter(IViewNavigator navigator, IViewAndModelProvider provider)
        {
            this.navigator = navigator;
            this.provider = provider;
        }


        public void ShowProgressDialogAndRunAsync(string mainText, bool showSubText, Action run, Action onCompletion = null)
        {
            var viewAndViewModel = provider.For<ProgressViewModel>();
            viewAndViewModel.ViewModel.MainText = mainText;
            viewAndViewModel.ViewModel.ShowSubText = showSubText;
            navigator.NavigateTo<ProgressViewModel>(viewAndViewModel, 
                vm => vm.ExecuteInBackground(run),
                vm =>
                    {
                        if(onCompletion != null) onCompletion();
                    });
        }

        /// <summary>
        /// Holds only the latest dialog from ShowProgressDialogAndDoNothing; a second call replaces
        /// the reference, so CloseProgressDialog then closes only the newer dialog.
        /// </summary>
        private ViewAndViewModel<ProgressViewModel> doNothingViewAndViewModel;

        public void ShowProgressDialogAndDoNothing(string mainText, bool showSubText)
        {
            doNothingViewAndViewModel = provider.For<ProgressViewModel>();
            doNothingViewAndViewModel.ViewModel.MainText = mainText;
            doNothingViewAndViewModel.ViewModel.ShowSubText = showSubText;
            navigator.NavigateTo(doNothingViewAndViewModel);
        }

        public void CloseProgressDialog()
        {
            // Does nothing when no empty dialog is held, and clearing the field makes a repeated
            // close a no-op.
            if(doNothingViewAndViewModel != null)
            {
                navigator.Close(doNothingViewAndViewModel.ViewModel);
                doNothingViewAndViewModel = null;
            }
        }

        public void ShowProgressDialogAndRunSync(string mainText, bool showSubText, Action run)
        {
            var viewAndViewModel = provider.For<ProgressViewModel>();
            viewAndViewModel.ViewModel.MainText = mainText;
            viewAndViewModel.ViewModel.ShowSubText = showSubText;
            navigator.NavigateTo(viewAndViewModel);

            try
            {
                // run executes on the calling thread; finally closes the dialog even when run
                // throws, and the exception still propagates.
                run();
            }
            finally
            {
                navigator.Close(viewAndViewModel.ViewModel);
            }
        }

        public T ShowProgressDialogAndRunSync<T>(string mainText, bool showSubText, Func<T> run)
        {
            var viewAndViewModel = provider.For<ProgressViewModel>();
            viewAndViewModel.ViewModel.MainText = mainText;
            viewAndViewModel.ViewModel.ShowSubText = showSubText;
            navigator.NavigateTo(viewAndViewModel);

            try
            {
                return run();
            }
            finally
            {
                navigator.Close(viewAndViewModel.ViewModel);
            }
        }
    }
}
