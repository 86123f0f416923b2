using System.Windows;
using System.Windows.Controls;

namespace VALMEBEX.Update.Common.UI.Components
{
	/// <summary>
	/// The frame of a dialog: its content above a row of buttons. Both are shown through the
	/// template, not as logical children, which is why the view model binder walks them itself.
	/// </summary>
	public class DialogRoot : Control
	{
		public static readonly DependencyProperty ContentProperty =
			DependencyProperty.Register("Content", typeof(UIElement), typeof(DialogRoot));

		public static readonly DependencyProperty ButtonsProperty =
			DependencyProperty.Register("Buttons", typeof(UIElement), typeof(DialogRoot));

		static DialogRoot()
		{
			var panel = new FrameworkElementFactory(typeof(DockPanel));
			var buttons = new FrameworkElementFactory(typeof(ContentPresenter));
			buttons.SetValue(DockPanel.DockProperty, Dock.Bottom);
			buttons.SetValue(ContentPresenter.ContentProperty, new TemplateBindingExtension(ButtonsProperty));
			var content = new FrameworkElementFactory(typeof(ContentPresenter));
			content.SetValue(ContentPresenter.ContentProperty, new TemplateBindingExtension(ContentProperty));
			panel.AppendChild(buttons);
			panel.AppendChild(content);
			TemplateProperty.OverrideMetadata(typeof(DialogRoot), new FrameworkPropertyMetadata(new ControlTemplate(typeof(DialogRoot)) { VisualTree = panel }));
		}

		public UIElement Content
		{
			get { return (UIElement)GetValue(ContentProperty); }
			set { SetValue(ContentProperty, value); }
		}

		public UIElement Buttons
		{
			get { return (UIElement)GetValue(ButtonsProperty); }
			set { SetValue(ButtonsProperty, value); }
		}
	}
}
