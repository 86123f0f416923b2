namespace VALMEBEX.Update.Common.UI.Framework
{
	/// <summary>
	/// Marks a view model whose view the navigator shows as a popup over the content, not as
	/// content.
	/// </summary>
	public interface IPopupViewModel
	{
	}
}
