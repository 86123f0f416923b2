using System;
using System.Collections.Generic;

namespace VALMEBEX.Update.Common.UI.Framework
{
	/// <summary>
	/// Keeps the content views as a stack and the popups apart from it.
	/// </summary>
	public interface IViewNavigator
	{
		/// <summary>
		/// Raised after every navigation and close.
		/// </summary>
		event EventHandler CurrentChanged;

		/// <summary>
		/// The topmost content view, or null.
		/// </summary>
		ViewAndViewModel Current { get; }

		/// <summary>
		/// Every open view, topmost first: the popups, then the content views.
		/// </summary>
		IEnumerable<ViewAndViewModel> AllViews { get; }

		/// <summary>
		/// The open popups in the order opened; the last is topmost.
		/// </summary>
		IEnumerable<ViewAndViewModel> Popups { get; }

		/// <summary>
		/// Opens the view (as a popup when its view model is an IPopupViewModel), then runs init;
		/// onClose runs when it is closed.
		/// </summary>
		void NavigateTo<T>(ViewAndViewModel<T> viewAndViewModel, Action<T> init = null, Action<T> onClose = null) where T : ViewModelBase<T>;

		void Close<T>(T viewModel) where T : ViewModelBase<T>;

		void CloseAll();
	}
}
