using System.Windows;

namespace VALMEBEX.Update.Common.UI.Components
{
	/// <summary>
	/// Attached properties for views. A binding on ValidationRule shows a view model property's
	/// validation error on any element, like a bound input control.
	/// </summary>
	public static class Properties
	{
		public static readonly DependencyProperty ValidationRuleProperty =
			DependencyProperty.RegisterAttached("ValidationRule", typeof(object), typeof(Properties));

		public static object GetValidationRule(DependencyObject d)
		{
			return d.GetValue(ValidationRuleProperty);
		}

		public static void SetValidationRule(DependencyObject d, object value)
		{
			d.SetValue(ValidationRuleProperty, value);
		}
	}
}
