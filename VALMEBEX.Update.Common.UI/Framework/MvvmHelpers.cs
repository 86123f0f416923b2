using System.Windows;
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows.Interop;
using System.IO;

namespace VALMEBEX.Update.Common.UI.Framework
{
	public static class MvvmHelpers
	{
		#region Fields

		private static bool isInDesignModeInitialized = false;
		private static bool isInDesignMode = false;

		#endregion

		#region IsInDesignMode

		/// <summary>
		///   Gets a value indicating whether the control is in design mode (running in Blend
		///   or Visual Studio).
		/// </summary>
		/// <value><c>true</c> if design mode; otherwise, <c>false</c> .</value>
		public static bool IsInDesignMode
		{
			get
			{
				if ( !isInDesignModeInitialized )
				{
					// The result is cached after the first read, so later changes are never seen;
					// the flag is not thread-safe.
					isInDesignMode = (bool)DependencyPropertyDescriptor.FromProperty( DesignerProperties.IsInDesignModeProperty, typeof( FrameworkElement ) ).Metadata.DefaultValue;

					// Attempt to detect whether the code is running under the Visual Studio IDE.
					if ( !isInDesignMode && Process.GetCurrentProcess().ProcessName.StartsWith( "devenv", StringComparison.Ordinal ) )
						isInDesignMode = true;
					isInDesignModeInitialized = true;
				}

				return isInDesignMode;
			}
		}

		#endregion

		[Conditional("DEBUG")]
		public static void DesignModeDebug( string message )
		{
			if ( IsInDesignMode )
			{
				// Locking on the type object serializes writes to the log from every caller.
				lock (typeof(MvvmHelpers))
				{
					using ( var file = new StreamWriter(@"c:\temp\eResept Forskrivningsmodule Design-Time Debug.log", true) )
					{
						file.WriteLine( message );
						file.Flush();
					}
				}
			}
		}

		[Conditional("DEBUG")]
		public static void DesignModeDebug( Exception e )
		{
			// Only walks to the innermost exception; nothing is logged.
			while ( e.InnerException != null )
				e = e.InnerException;
		}

	   public static void LogHiddenWindowsThatPreventClosing(string message)
		{
			lock (typeof(MvvmHelpers))
			{
				// Appends to a file in the user's temp folder, creating it if it does not exist.
				using (var file = new StreamWriter(Path.GetTempPath() + "eResept Forskrivningsmodule HiddenWindowsThatPreventClosing.log", true))
				{
					file.WriteLine(message);
					file.Flush();
				}
			}
		}
	}
}
