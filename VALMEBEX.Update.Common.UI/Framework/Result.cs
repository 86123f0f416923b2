/*
 * Carries a background job's value or exception, plus the Handled flag and Retry action that
 * DispatcherHelper uses when reporting failures.
 */
using System;

namespace VALMEBEX.Update.Common.UI.Framework
{
	public class Result<T> : IResult<T>
	{
		public bool Successful { get; set; }

		public T Value { get; set; }

		public Exception Exception { get; set; }

		public bool Handled { get; set; }

		public Action Retry { get; set; }

		public bool CanRetry { get; set; }

		public string ErrorTitle { get; set; }

		public string ErrorMessage { get; set; }

		public string ErrorDetails { get; set; }
	}
}
