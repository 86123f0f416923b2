/*
 * Holds a flag, published as a WPF resource, that turns rich visuals off in a remote session or
 * without hardware rendering. After ConfigureWindow, loading the window registers for Windows
 * session-change notifications and hooks its message loop; each console or remote connect message
 * recomputes the flag on the dispatcher, and unloading unregisters. ConfigureGlobal separately
 * turns keyboard cues on.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Threading;

namespace VALMEBEX.Update.Common.UI.Framework
{
	public class GlobalApplicationSettings : NotifyPropertyChangedBase<GlobalApplicationSettings>
	{
		public static ResourceKey Resource = new ComponentResourceKey(typeof(GlobalApplicationSettings), "Resource");
		/// <summary>
		/// Starts true, so visuals stay rich until a loaded window reports a remote session or a
		/// low render tier.
		/// </summary>
		private bool enableRichVisualExperience = true;

		public bool EnableRichVisualExperience
		{
			get
			{
				return enableRichVisualExperience;
			}

			set
			{
				enableRichVisualExperience = value;
				RaisePropertyChanged(x => x.EnableRichVisualExperience);
				Console.WriteLine("------------------------ EnableRichVisualExperience = " + EnableRichVisualExperience.ToString());
			}
		}

		private static class GlobalApplicationSettingsHelper
		{
			#region Const fields

			private const int NOTIFY_FOR_THIS_SESSION = 0;
			private const int WM_WTSSESSION_CHANGE = 689;
			private const int WTS_CONSOLE_CONNECT = 1;
			private const int WTS_REMOTE_CONNECT = 3;
			private const uint SPI_SETKEYBOARDCUES = 0x100B;

				public enum SystemMetric
				{
					SM_REMOTESESSION = 0x1000,
					SM_REMOTECONTROL = 0x2001
				}

			#endregion

			#region Static fields

			/// <summary>
			/// Only one window is held: configuring a second replaces mainWindow, so later session
			/// messages update that window's resource, and unloading unregisters the last handle
			/// stored.
			/// </summary>
			private static IntPtr hwnd;
			private static Window mainWindow;

			#endregion

			#region WinApi

			[DllImport("wtsapi32.dll", SetLastError = true)]
			private static extern bool WTSRegisterSessionNotification(IntPtr hWnd, [MarshalAs(UnmanagedType.U4)] int dwFlags);

			[DllImport("wtsapi32.dll", SetLastError = true)]
			private static extern bool WTSUnRegisterSessionNotification(IntPtr hWnd);

			[DllImport("user32.dll")]
			private static extern int GetSystemMetrics(SystemMetric smIndex);

			[DllImport("user32.dll")]
			private static extern void SystemParametersInfo(uint uiAction, uint uiParam, ref int pvParam, uint fWinIni);

			#endregion

			public static void ConfigureGlobalApplicationSettings(Window window)
			{
				mainWindow = window;
				window.Loaded += WindowLoaded;
				window.Unloaded += WindowUnloaded;
			}

			private static void WindowLoaded(object sender, RoutedEventArgs e)
			{
				var window = (Window)sender;
				var interopHelper = new WindowInteropHelper(window);
				hwnd = interopHelper.Handle;
				// The hook is added only when registration succeeds; the initial state is then
				// read once, a nonzero SM_REMOTESESSION meaning a remote session.
				if (WTSRegisterSessionNotification(hwnd, NOTIFY_FOR_THIS_SESSION))
				{
					var hwndSource = PresentationSource.FromVisual(window) as HwndSource;
					if (hwndSource != null)
					{
						hwndSource.AddHook(MainWindowHwndMessageFilter);
						SetRemoteSessionStatus(window, GetSystemMetrics(SystemMetric.SM_REMOTESESSION) != 0);
					}
				}
			}

			private static void WindowUnloaded(object sender, RoutedEventArgs e)
			{
				WTSUnRegisterSessionNotification(hwnd);
			}

			private static void SetRemoteSessionStatus(Window window, bool isInRemoteSession)
			{
				  // Queued at Background priority on the window's thread; FindResource throws
				  // unless a GlobalApplicationSettings is reachable under Resource from this
				  // window.
				  window.Dispatcher.BeginInvoke(DispatcherPriority.Background, (Action)delegate
				  {
						// The tier is in the high word, so shifting by 16 gives 0, 1 or 2; only
						// tiers above 0 keep rich visuals, e.g. a console session on tier 2 yields
						// true.
						var RenderTier = ( RenderCapability.Tier >> 16 );
						((GlobalApplicationSettings)window.FindResource(Resource)).EnableRichVisualExperience = ( !isInRemoteSession && RenderTier > 0 );
				  });
			}

			private static IntPtr MainWindowHwndMessageFilter(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
			{
				if (msg == WM_WTSSESSION_CHANGE)
				{
					switch ((int)wParam)
					{
						case WTS_CONSOLE_CONNECT:
							SetRemoteSessionStatus(mainWindow, false);
							break;
						case WTS_REMOTE_CONNECT:
							SetRemoteSessionStatus(mainWindow, true);
							break;
					}
				}
				return IntPtr.Zero;
			}

			//Overrides the user setting for Windows and shows keyboard shortcuts for all elements.
			public static void ShowKeyboardShortcuts()
			{
				var value = 1;
				// A final argument of 0 neither saves the change to the user profile nor
				// broadcasts it.
				SystemParametersInfo(SPI_SETKEYBOARDCUES, 0, ref value, 0);
			}
		}

		public static void ConfigureWindow(Window window)
		{
			GlobalApplicationSettingsHelper.ConfigureGlobalApplicationSettings(window);
		}

		public static void ConfigureGlobal()
		{
			GlobalApplicationSettingsHelper.ShowKeyboardShortcuts();
		}
	}
}
