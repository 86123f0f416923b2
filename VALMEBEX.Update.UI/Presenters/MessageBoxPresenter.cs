/*
 * Shows message boxes modally by navigating to a fresh MessageBoxViewModel and then running a
 * nested dispatcher loop until the box is done. The first callback passed to NavigateTo sets up
 * the view model for the kind of box wanted. The second sets frame.Continue to false, which ends
 * Dispatcher.PushFrame. Only then does the method read the pressed button and any entered text
 * from the view model.
 */
using System;
using System.Windows.Threading;
using VALMEBEX.Update.Common.UI.Framework;
using VALMEBEX.Update.UI.Framework;
using VALMEBEX.Update.UI.ViewModel;

namespace VALMEBEX.Update.UI.Presenters
{
    public class MessageBoxPresenter : IMessageBoxPresenter
    {
        private readonly IViewNavigator navigator;
        private readonly IViewAndModelProvider provider;

        public MessageBoxPresenter(IViewNavigator navigator, IViewAndModelProvider provider)
        {
            this.navigator = navigator;
            this.provider = provider;
        }

        public void ShowNotification(string title, string message)
        {
            var frame = new DispatcherFrame();
            var viewAndViewModel = provider.For<MessageBoxViewModel>();
            navigator.NavigateTo(viewAndViewModel, vm => vm.InitializeForNotification(title, message), vm => frame.Continue = false);
            // PushFrame blocks here while still processing UI messages, and returns once Continue
            // is false.
            Dispatcher.PushFrame(frame);
        }

        public int ShowQuestion(string title, string message, IMessageBoxButtons buttons)
        {
            // Rejects an empty button list before any view is created.
            if (buttons.Buttons.Length == 0) throw new ArgumentException("At least one button must be specfied, but none was provided.", "buttons");

            var frame = new DispatcherFrame();
            var viewAndViewModel = provider.For<MessageBoxViewModel>();
            navigator.NavigateTo(viewAndViewModel,
                vm => vm.Initialize(
                    msgTitle: title, 
                    msg: message, 
                    defaultButtonIdx: buttons.DefaultButtonIndex.HasValue ? buttons.DefaultButtonIndex.Value : -1,
                    cancelButtonIdx: buttons.CancelButtonIndex.HasValue ? buttons.CancelButtonIndex.Value : -1,
                    btns: buttons.Buttons),
                vm => frame.Continue = false);
            Dispatcher.PushFrame(frame);
            // Read after PushFrame returns, once the box has been dismissed.
            return viewAndViewModel.ViewModel.PressedButton;
        }


        public Tuple<int, string> ShowQuestionWithTextEntry(string title, string message, string textEntryCaption, IMessageBoxButtons buttons)
        {
            if (buttons.Buttons.Length == 0) throw new ArgumentException("At least one button must be specfied, but none was provided.", "buttons");

            var frame = new DispatcherFrame();
            var viewAndViewModel = provider.For<MessageBoxViewModel>();
            navigator.NavigateTo(viewAndViewModel,
                vm => vm.InitializeForTextEntry(
                    msgTitle: title,
                    msg: message,
                    entryCaption: textEntryCaption,
                    defaultButtonIdx: buttons.DefaultButtonIndex.HasValue ? buttons.DefaultButtonIndex.Value : -1,
                    cancelButtonIdx: buttons.CancelButtonIndex.HasValue ? buttons.CancelButtonIndex.Value : -1,
                    btns: buttons.Buttons),
                vm => frame.Continue = false);
            Dispatcher.PushFrame(frame);
            // Pairs the pressed button index with the text typed into the entry field.
            return new Tuple<int, string>(viewAndViewModel.ViewModel.PressedButton, viewAndViewModel.ViewModel.EnteredText);
        }
    }
}
