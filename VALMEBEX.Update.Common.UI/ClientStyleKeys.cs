namespace VALMEBEX.Update.Common.UI
{
	/// <summary>
	/// This static class provides a standardized set of Styles that
	/// can be used by any application which wants to take advantage of
	/// them.  Because styles require WPF in some way, this class
	/// cannot be used by web page styles.
	/// </summary>
	public static class ClientStyleKeys
	{
		/// <summary>
		/// Plain string keys, not ComponentResourceKeys, so they resolve only against resources
		/// declared under exactly these names.
		/// </summary>
		public static string FloatingDialog = "FloatingDialog";
		public static string MaximizedDialog = "MaximizedDialog";
		public static string DialogButton = "DialogButton";
		public static string LinkButton = "LinkButton";
		public static string DialogTextRunTitle = "DialogTextRunTitle";
		public static string ScreenTitle = "ScreenTitle";
		public static string WarningMessage = "WarningMessage";
	}
}
