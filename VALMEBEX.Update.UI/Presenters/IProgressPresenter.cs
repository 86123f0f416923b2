/*
 * Shows a progress dialog while work runs in the background or on the caller's thread, or opens an
 * empty one for CloseProgressDialog to close later.
 */
using System;

namespace VALMEBEX.Update.UI.Presenters
{
    public interface IProgressPresenter
    {
        void ShowProgressDialogAndRunAsync(string mainText, bool showSubText, Action run, Action onCompletion = null);
        void ShowProgressDialogAndRunSync(string mainText, bool showSubText, Action run);
        void ShowProgressDialogAndDoNothing(string mainText, bool showSubText);
        void CloseProgressDialog();

        T ShowProgressDialogAndRunSync<T>(string mainText, bool showSubText, Func<T> run);
    }
}
