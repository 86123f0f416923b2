using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace VALMEBEX.Update.UI.View.HelperClasses
{
	public static class VisualHelper
	{
		/// <summary>
		/// Walks up the visual tree from the element under the mouse; true only when a data grid
		/// cell is reached, so clicks on headers and scroll bars give false.
		/// </summary>
		public static bool WasDataGridCellClicked(MouseButtonEventArgs e)
		{
			var element = e.OriginalSource as DependencyObject;
			while (element != null && !(element is DataGridCell) && !(element is DataGrid))
			{
				element = element is Visual ? VisualTreeHelper.GetParent(element) : LogicalTreeHelper.GetParent(element);
			}
			return element is DataGridCell;
		}
	}
}
