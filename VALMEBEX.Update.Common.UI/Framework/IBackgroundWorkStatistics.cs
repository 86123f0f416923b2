using System;

namespace VALMEBEX.Update.Common.UI.Framework
{
	/// <summary>
	/// Counts the background jobs running, for the busy indicator.
	/// </summary>
	public interface IBackgroundWorkStatistics
	{
		int NumberOfBackgroundJobs { get; }

		string CurrentJobDescription { get; }

		event EventHandler NumberOfBackgroundJobsChanged;

		/// <summary>
		/// Counts a job until the returned handle is disposed.
		/// </summary>
		IDisposable NewBackgroundJob(string description);
	}
}
