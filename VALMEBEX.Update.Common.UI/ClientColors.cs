using System.Windows;

namespace VALMEBEX.Update.Common.UI
{
	/// <summary>
	/// This static class provides a standardized set of colors that can
	/// be used by any form.  The goal here is set of styles that
	/// will consistently change based on use-case, not just look.
	/// </summary>
	public static class ClientColors
	{
		// Key to the color of control text, lables, etc.
		public static ResourceKey ControlTextBrushKey = new ComponentResourceKey(typeof(ClientColors), "ControlTextBrush");

		// Key to the color of borders used on panels, etc.
		public static ResourceKey ControlBorderBrushKey = new ComponentResourceKey(typeof(ClientColors), "ControlBorderBrush");

		// Key to the background color of textboxes, etc.
		public static ResourceKey ControlBackgroundBrushKey = new ComponentResourceKey(typeof(ClientColors), "ControlBackgroundBrush");

		// Key to the background color of selected items for valid controls.
		public static ResourceKey ControlSelectionBrushKey = new ComponentResourceKey(typeof(ClientColors), "ControlSelectionBrushKey");

		// Key to the background color of a selected item that doesn't have focus, but might.
		public static ResourceKey ControlSelectionNotFocusedBrushKey = new ComponentResourceKey(typeof(ClientColors), "ControlSelectionNotFocusedBrushKey");

		// Key to the border of a control that has focus.
		public static ResourceKey FocusedControlBorderBrushKey = new ComponentResourceKey(typeof(ClientColors), "FocusedControlBorderBrush");

		// Key to the background of a control that has focus.
		public static ResourceKey FocusedControlBackgroundBrushKey = new ComponentResourceKey(typeof(ClientColors), "FocusedControlBackgroundBrush");

		// Key to the background of a control that is disabled.
		public static ResourceKey DisabledControlBackgroundBrushKey = new ComponentResourceKey(typeof(ClientColors), "DisabledControlBackgroundBrushKey");

		// Key to the background of a control that can't change its value but has focus.
		public static ResourceKey ReadOnlyControlBackgroundBrushKey = new ComponentResourceKey(typeof(ClientColors), "ReadOnlyControlBackgroundBrushKey");
	}
}
