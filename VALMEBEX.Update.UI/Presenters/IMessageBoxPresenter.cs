/*
 * Shows modal message boxes: a notification, a question returning the pressed button index, or a
 * question that also returns entered text.
 */
using System;
using VALMEBEX.Update.Common.UI.Framework;
using VALMEBEX.Update.UI.ViewModel;

namespace VALMEBEX.Update.UI.Presenters
{
    public interface IMessageBoxPresenter
    {
        void ShowNotification(string title, string message);
        int ShowQuestion(string title, string message, IMessageBoxButtons buttons);
        Tuple<int, string> ShowQuestionWithTextEntry(string title, string message, string textEntryCaption, IMessageBoxButtons buttons);
    }
}
