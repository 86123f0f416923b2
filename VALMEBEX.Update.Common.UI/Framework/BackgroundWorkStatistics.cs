/*
 * Counts background jobs in progress and keeps a description of the outermost one, notifying
 * listeners on the UI thread whenever the count moves. Callers either pair JobStarting and
 * JobStopped themselves, as DispatcherHelper does, or take a handle from NewBackgroundJob and
 * dispose it to end the job.
 */
using System;
using System.Threading;

namespace VALMEBEX.Update.Common.UI.Framework
{
	public class BackgroundWorkStatistics : IBackgroundWorkStatistics
	{
		private int numberOfJobs;

		public int NumberOfBackgroundJobs
		{
			get { return numberOfJobs; }
		}

		public string CurrentJobDescription { get; private set; }

		public event EventHandler NumberOfBackgroundJobsChanged;

		public event EventHandler ProgressChanged;

		public BackgroundWorkStatistics()
		{
			CurrentJobDescription = string.Empty;
		}

		public IDisposable NewBackgroundJob(string description)
		{
			return new BackgroundJobHandle(this, description);
		}

		public void JobStarting(string msg)
		{
			// Interlocked keeps the count exact when jobs start and stop on different threads at
			// the same time.
			Interlocked.Increment(ref numberOfJobs);
			RaiseNumberOfBackgroundJobsChanged();
		}

		public void JobStopped(string msg)
		{
			Interlocked.Decrement(ref numberOfJobs);
			RaiseNumberOfBackgroundJobsChanged();
		}

		private void RaiseNumberOfBackgroundJobsChanged()
		{
			if (NumberOfBackgroundJobsChanged != null)
			{
				DispatcherHelper.ExecuteOnUiThread(() => NumberOfBackgroundJobsChanged(this, new EventArgs()));
			}
		}

		private class BackgroundJobHandle : IDisposable
		{
			private readonly BackgroundWorkStatistics parent;
			private readonly string previousDescription;

			public BackgroundJobHandle(BackgroundWorkStatistics parent, string description)
			{
				this.parent = parent;
				previousDescription = parent.CurrentJobDescription;
				// A nested handle keeps the outer text, so the first job's description stays shown
				// until it ends; disposing restores the earlier value.
				parent.CurrentJobDescription = string.IsNullOrWhiteSpace(previousDescription)
					? description
					: previousDescription;
				parent.JobStarting(description);
			}

			public void Dispose()
			{
				string msg = parent.CurrentJobDescription;
				parent.CurrentJobDescription = previousDescription;
				parent.JobStopped(msg);
			}
		}
	}
}
