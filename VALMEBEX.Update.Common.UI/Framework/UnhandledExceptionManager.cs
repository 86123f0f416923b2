/*
 * Passes unhandled errors to registered handlers in registration order. Each handler runs
 * synchronously on the UI thread through DispatcherHelper, and the loop stops as soon as one
 * handler marks the result or the event args as handled. The manager implements the handler
 * interface itself, so it can be used wherever a single handler is expected.
 */
using System.Linq;
using System.Windows;
using System.Windows.Threading;

namespace VALMEBEX.Update.Common.UI.Framework
{
  using System.Collections.Generic;

  public class UnhandledExceptionManager : IUnhandledExceptionManager, IUnhandledExceptionErrorHandler
  {
    public void RegisterErrorHandler (IUnhandledExceptionErrorHandler errorHandler)
    {
      // A handler that is already registered is ignored, so it runs at most once for each error.
      if (! errorHandlers.Contains (errorHandler))
      {
        errorHandlers.Add (errorHandler);
      }
    }

    public void UnregisterErrorHandler (IUnhandledExceptionErrorHandler errorHandler)
    {
      if (errorHandlers.Contains (errorHandler))
      {
        errorHandlers.Remove (errorHandler);
      }
    }

    public void ProcessUnhandledError (IResult result)
    {
      foreach (var handler in errorHandlers)
      {
        DispatcherHelper.ExecuteSyncOnUiThread (() => handler.ProcessUnhandledError (result));

        if (result.Handled)
        {
          break;
        }
      }
    }

    public void ProcessApplicationDispatcherUnhandledException (object sender, DispatcherUnhandledExceptionEventArgs e)
    {
      foreach (var handler in errorHandlers)
      {
        DispatcherHelper.ExecuteSyncOnUiThread (() => handler.ProcessApplicationDispatcherUnhandledException (sender, e));

        if (e.Handled)
        {
          break;
        }
      }
    }

    private readonly IList<IUnhandledExceptionErrorHandler> errorHandlers = new List<IUnhandledExceptionErrorHandler>();
  }
}
