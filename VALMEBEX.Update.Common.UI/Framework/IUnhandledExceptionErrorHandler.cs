using System.Windows.Threading;

namespace VALMEBEX.Update.Common.UI.Framework
{
	/// <summary>
	/// Shows or records an error nobody handled; setting Handled stops the handlers after it.
	/// </summary>
	public interface IUnhandledExceptionErrorHandler
	{
		void ProcessUnhandledError(IResult result);

		void ProcessApplicationDispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e);
	}
}
