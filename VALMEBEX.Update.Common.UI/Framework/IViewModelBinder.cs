using System.Windows;

namespace VALMEBEX.Update.Common.UI.Framework
{
	/// <summary>
	/// Binds a view to its view model: data context, validation and the methods named like controls.
	/// </summary>
	public interface IViewModelBinder
	{
		void Bind(FrameworkElement view, object viewModel);
	}
}
