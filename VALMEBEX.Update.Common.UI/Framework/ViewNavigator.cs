/*
 * Keeps open views in two lists of entries and picks the list by whether the view model is an
 * IPopupViewModel. A navigation always raises CurrentChanged once, and so does a close, except
 * when Close finds no matching view.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace VALMEBEX.Update.Common.UI.Framework
{
	/// <summary>
	/// Content views form a stack; popups (IPopupViewModel) form their own list over it. Closing
	/// a view removes it wherever it is and then runs its close callback.
	/// </summary>
	public class ViewNavigator : IViewNavigator
	{
		private class Entry
		{
			public ViewAndViewModel ViewAndViewModel;
			public Action OnClose;
		}

		private readonly List<Entry> contents = new List<Entry>();
		private readonly List<Entry> popups = new List<Entry>();

		public event EventHandler CurrentChanged;

		public ViewAndViewModel Current
		{
			// Only the contents list counts here, so an open popup never becomes Current, however
			// recently it was opened.
			get { return contents.Count == 0 ? null : contents[contents.Count - 1].ViewAndViewModel; }
		}

		public IEnumerable<ViewAndViewModel> AllViews
		{
			get { return popups.Concat(contents).Reverse().Select(e => e.ViewAndViewModel).ToList(); }
		}

		public IEnumerable<ViewAndViewModel> Popups
		{
			get { return popups.Select(e => e.ViewAndViewModel).ToList(); }
		}

		public void NavigateTo<T>(ViewAndViewModel<T> viewAndViewModel, Action<T> init = null, Action<T> onClose = null) where T : ViewModelBase<T>
		{
			var entry = new Entry { ViewAndViewModel = viewAndViewModel };
			if (onClose != null)
			{
				// The callback is wrapped to capture the typed view model. With no onClose,
				// OnClose stays null and closing skips the entry.
				entry.OnClose = () => onClose(viewAndViewModel.ViewModel);
			}
			(viewAndViewModel.ViewModel is IPopupViewModel ? popups : contents).Add(entry);
			if (init != null)
			{
				init(viewAndViewModel.ViewModel);
			}
			RaiseCurrentChanged();
		}

		public void Close<T>(T viewModel) where T : ViewModelBase<T>
		{
			// Matches by reference and searches popups first. A view model that is not open
			// changes nothing and raises no event.
			var entry = popups.Concat(contents).FirstOrDefault(e => e.ViewAndViewModel.UntypedViewModel == viewModel);
			if (entry != null)
			{
				Close(new[] { entry });
			}
		}

		public void CloseAll()
		{
			// ToList copies the entries because Close removes them from the very lists they are
			// read from.
			Close(popups.Concat(contents).Reverse().ToList());
		}

		private void Close(IList<Entry> entries)
		{
			foreach (var entry in entries)
			{
				popups.Remove(entry);
				contents.Remove(entry);
			}
			// Raised before the callbacks, so each callback already sees the navigator without the
			// closed views.
			RaiseCurrentChanged();
			foreach (var entry in entries.Where(e => e.OnClose != null))
			{
				entry.OnClose();
			}
		}

		private void RaiseCurrentChanged()
		{
			var handler = CurrentChanged;
			if (handler != null)
			{
				handler(this, EventArgs.Empty);
			}
		}
	}
}
