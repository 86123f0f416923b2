/*
 * Builds a matching view and view model pair, with an optional callback run on the view model
 * first.
 */
using System;
using VALMEBEX.Update.Common.UI.Framework;

namespace VALMEBEX.Update.UI.Framework
{
    public interface IViewAndModelProvider
    {
        ViewAndViewModel<T> For<T>() where T : ViewModelBase<T>;
        ViewAndViewModel<T> For<T>(Action<T> preInit) where T : ViewModelBase<T>;
    }
}
