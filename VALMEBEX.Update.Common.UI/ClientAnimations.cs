using System.Windows;
using System.Windows.Media.Animation;

namespace VALMEBEX.Update.Common.UI
{
	/// <summary>
	/// This static class provides a standardized set of animations that can
	/// be used by any application which wants to take advantage of them.
	/// </summary>
	public static class ClientAnimations
	{
		/// <summary>
		/// The resource key we use for the standard animation duration.
		/// </summary>
		public static ResourceKey StandardDurationKey = new ComponentResourceKey(typeof(ClientAnimations), "StandardDurationKey");

		/// <summary>
		/// The resource key we use for a standard duration-based progress animation.
		/// </summary>
		public static ResourceKey StandardEndTimeKey = new ComponentResourceKey(typeof(ClientAnimations), "StandardEndTimeKey");
	}
}
