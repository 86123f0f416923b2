using System.Windows;
using System.Windows.Controls;

namespace VALMEBEX.Update.Common.UI.Components
{
	/// <summary>
	/// PasswordBox.Password is no dependency property; the attached BoundPassword can be bound
	/// instead and is kept equal to it both ways.
	/// </summary>
	public static class PasswordBoxAssistant
	{
		public static readonly DependencyProperty BoundPassword =
			DependencyProperty.RegisterAttached("BoundPassword", typeof(string), typeof(PasswordBoxAssistant),
				new FrameworkPropertyMetadata(string.Empty, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnBoundPasswordChanged));

		public static string GetBoundPassword(DependencyObject d)
		{
			return (string)d.GetValue(BoundPassword);
		}

		public static void SetBoundPassword(DependencyObject d, string value)
		{
			d.SetValue(BoundPassword, value);
		}

		private static void OnBoundPasswordChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			var box = d as PasswordBox;
			if (box == null)
			{
				return;
			}
			// Subscribed once per box: removing first keeps a second change from adding it again.
			box.PasswordChanged -= HandlePasswordChanged;
			var value = (string)e.NewValue ?? string.Empty;
			if (box.Password != value)
			{
				box.Password = value;
			}
			box.PasswordChanged += HandlePasswordChanged;
		}

		private static void HandlePasswordChanged(object sender, RoutedEventArgs e)
		{
			var box = (PasswordBox)sender;
			SetBoundPassword(box, box.Password);
		}
	}
}
