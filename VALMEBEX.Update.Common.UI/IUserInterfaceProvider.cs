using System.Windows;

namespace VALMEBEX.Update.Common.UI
{
	/// <summary>
	/// Exported by a UI plug-in: gives the main view the configuration program shows.
	/// </summary>
	public interface IUserInterfaceProvider
	{
		UIElement MainView();
	}
}
