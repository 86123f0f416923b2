namespace VALMEBEX.Update.Common.UI.Framework
{
	/// <summary>
	/// A view model whose view can be the active (topmost) one.
	/// </summary>
	public interface IViewModel
	{
		bool IsViewActive { get; set; }
	}
}
