/*
 * Defines an attached AutoScroll flag that scrolls a ScrollViewer to its bottom when the flag
 * changes to true.
 */
using System.Windows;
using System.Windows.Controls;

namespace VALMEBEX.Update.UI.View.HelperClasses
{
	public static class AutoScrollHelper
	{
		public static readonly DependencyProperty AutoScrollProperty =
			DependencyProperty.RegisterAttached("AutoScroll", typeof (bool), typeof (AutoScrollHelper),
			                                    new PropertyMetadata(false, AutoScrollPropertyChanged));

		public static bool GetAutoScroll(DependencyObject obj)
		{
			return (bool) obj.GetValue(AutoScrollProperty);
		}

		public static void SetAutoScroll(DependencyObject obj, bool value)
		{
			obj.SetValue(AutoScrollProperty, value);
		}

		private static void AutoScrollPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			var scrollViewer = d as ScrollViewer;
			// Acts only on the change itself: setting false or attaching to a non-ScrollViewer
			// does nothing, and later content growth does not scroll again.
			if (scrollViewer != null && (bool)e.NewValue)
			{
                
                scrollViewer.ScrollToBottom();
			}
		}
	}
}
