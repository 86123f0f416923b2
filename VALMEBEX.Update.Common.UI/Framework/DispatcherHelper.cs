/*
 * Moves work between the WPF UI thread and pool threads. Background work starts as a Task whose
 * continuation wraps the outcome in a Result, lowers the shared job counter, runs the caller's
 * callback on the dispatcher captured at start, and then passes any failure the callback left
 * unhandled to the exception manager with a retry attached. Both services come from the
 * StructureMap container when this class initializes, so the registry must be configured first.
 */
using System;
using System.Linq;
using StructureMap;
using System.Threading.Tasks;
using System.Windows.Threading;

namespace VALMEBEX.Update.Common.UI.Framework
{
	public static class DispatcherHelper
	{
		private static readonly BackgroundWorkStatistics backgroundWorkStatistics = ObjectFactory.TryGetInstance<IBackgroundWorkStatistics>() as BackgroundWorkStatistics;
		private static readonly IUnhandledExceptionManager unhandledExceptionManager = ObjectFactory.TryGetInstance<IUnhandledExceptionManager>();

		public static void ExecuteOnSeparateThread<T>( Func<T> run, Action<IResult<T>> onCompletion = null, string msg = null)
		{
			// Captured on the calling thread so that the completion callback later runs on it.
			var dispatcher = Dispatcher.CurrentDispatcher;

			if (backgroundWorkStatistics != null)
			{
				backgroundWorkStatistics.JobStarting(msg);
			}

			// ContinueWith runs whether the task succeeds or faults, so the counter is lowered and
			// the outcome reported in both cases.
			Task<T>.Factory.StartNew(run).ContinueWith(x => ContinueWith<T>(run, x, onCompletion, dispatcher, msg));
		}

		public static void ExecuteOnSeparateThread(Action run, Action<IResult> onCompletion = null)
		{
			ExecuteOnSeparateThread<object>(() =>
				{
					run();
					return null;
				}, result =>
					{
						if (onCompletion != null)
						{
							onCompletion(result);
						}
					}, null);
		}

		public static void ExecuteOnSeparateThreadAndWaitForReturn(Action run)
		{
			ExecuteOnSeparateThreadAndWaitForReturn(() =>
				{
					run();
					return true;
				});
		}

		public static T ExecuteOnSeparateThreadAndWaitForReturn<T>(Func<T> run)
		{
			IResult<T> result = null;
			var frame = new DispatcherFrame();
			ExecuteOnSeparateThread(run, x =>
				{
					frame.Continue = false;
					result = x;
					// The failure is rethrown to the caller below, not sent on as unhandled.
					x.Handled = true;
				});
			// PushFrame runs a nested message loop, keeping the calling UI thread pumping until
			// the callback, dispatched into that loop, clears Continue.
			Dispatcher.PushFrame(frame);
			if (result != null && result.Successful)
			{
				return result.Value;
			}
			if (result != null)
			{
				throw new AggregateException(new[] { result.Exception });
			}
			throw new InvalidOperationException("This should not happen...");
		}

		private static void ContinueWith<T>(Func<T> run, Task<T> task, Action<IResult<T>> callback, Dispatcher dispatcher, string msg)
		{
			IResult<T> ret;
			if (task.Status == TaskStatus.Faulted)
			{
				ret = new Result<T>
				{
					Successful = false,
					Value = default( T ),
					Exception = ExtractRelevantException(task.Exception)
				};
			}
			else
			{
				ret = new Result<T>
				{
					Successful = true,
					Value = task.Result
				};
			}
			if (backgroundWorkStatistics != null)
			{
				backgroundWorkStatistics.JobStopped(msg);
			}
			if (callback != null)
			{
				// Invoke blocks the pool thread until the callback returns, so a callback can set
				// Handled before the check below reads it.
				dispatcher.Invoke(DispatcherPriority.Normal, (Action)( () => callback(ret) ));
			}
			if (!ret.Successful && !ret.Handled)
			{
				// Retry reruns the same work with the same callback, but without the job message.
				ret.Retry = () => ExecuteOnSeparateThread(run, callback);
				unhandledExceptionManager.ProcessUnhandledError(ret);
			}
		}

		private static Exception ExtractRelevantException(Exception e)
		{
			var aggregateException = e as AggregateException;
			// Task faults wrap errors in an AggregateException; with exactly one inner exception
			// that one is returned, otherwise the aggregate is kept.
			if (aggregateException != null && aggregateException.InnerExceptions.Count == 1)
			{
				return aggregateException.InnerExceptions.First();
			}
			return e;
		}

		public static void ExecuteOnUiThread(Action action)
		{
			var dispatcher = System.Windows.Application.Current.Dispatcher;
			if (dispatcher != null)
			{
				// On the UI thread the action runs at once; from any other thread it is queued,
				// and this method returns before it runs.
				if (dispatcher == Dispatcher.CurrentDispatcher)
				{
					action();
				}
				else
				{
					dispatcher.BeginInvoke(DispatcherPriority.Normal, action);
				}
			}
		}

		public static T  ExecuteSyncOnUiThreadAndReturnValue<T>(  Func<T> run)
		{
				var dispatcher = System.Windows.Application.Current.Dispatcher;
				if (dispatcher != null)
				{
						if ( dispatcher != Dispatcher.CurrentDispatcher )
						{
								return dispatcher.Invoke( run );
						}
						else
						{
								return run();
						}
				}
				return default(T);
		}

		public static void ExecuteSyncOnUiThread(Action run)
		{
			var dispatcher = System.Windows.Application.Current == null ? null : System.Windows.Application.Current.Dispatcher;
			if (dispatcher != null)
			{
				if (dispatcher == Dispatcher.CurrentDispatcher)
				{
					run();
				}
				else
				{
					dispatcher.Invoke(run);
				}
			}
		}

		public static void AllowUiToUpdate()
		{
			var frame = new DispatcherFrame();
			// The callback is queued at ApplicationIdle, so it runs only after higher-priority
			// work such as layout and rendering, letting pending UI updates happen before this
			// returns.
			Dispatcher.CurrentDispatcher.BeginInvoke(DispatcherPriority.ApplicationIdle, new DispatcherOperationCallback(delegate { frame.Continue = false; return null; }), null);
			Dispatcher.PushFrame(frame);
		}
	}
}
