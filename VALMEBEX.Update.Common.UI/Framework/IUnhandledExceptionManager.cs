using System.Windows.Threading;

namespace VALMEBEX.Update.Common.UI.Framework
{
	/// <summary>
	/// Hands unhandled errors to the registered handlers in registration order.
	/// </summary>
	public interface IUnhandledExceptionManager
	{
		void RegisterErrorHandler(IUnhandledExceptionErrorHandler errorHandler);

		void UnregisterErrorHandler(IUnhandledExceptionErrorHandler errorHandler);

		void ProcessUnhandledError(IResult result);

		void ProcessApplicationDispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e);
	}
}
