/*
 * Exposes resource keys, scoped to this class, under which icon resources are looked up; a view
 * gets an icon by passing the matching key to a resource lookup.
 */
using System.Windows;

namespace VALMEBEX.Update.Common.UI
{
	/// <summary>
	/// Each key pairs this type with a name, so two keys are equal only when both match, keeping
	/// these apart from same-named keys of other classes.
	/// </summary>
	public static class ClientIcons
	{
		public static ResourceKey Notification = new ComponentResourceKey(typeof(ClientIcons), "Notification");
		public static ResourceKey AddIcon = new ComponentResourceKey(typeof(ClientIcons), "AddIcon");
		public static ResourceKey RemoveIcon = new ComponentResourceKey(typeof(ClientIcons), "RemoveIcon");
		public static ResourceKey RemoveFolder = new ComponentResourceKey(typeof(ClientIcons), "RemoveFolder");
		public static ResourceKey AddFolder = new ComponentResourceKey(typeof(ClientIcons), "AddFolder");
		public static ResourceKey Folder = new ComponentResourceKey(typeof(ClientIcons), "Folder");
		public static ResourceKey Refresh = new ComponentResourceKey(typeof(ClientIcons), "Refresh");
	}
}
