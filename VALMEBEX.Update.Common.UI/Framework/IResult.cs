using System;

namespace VALMEBEX.Update.Common.UI.Framework
{
	/// <summary>
	/// The outcome of work run in the background; an unhandled failure goes to the unhandled
	/// exception manager.
	/// </summary>
	public interface IResult
	{
		bool Successful { get; set; }

		Exception Exception { get; set; }

		bool Handled { get; set; }

		Action Retry { get; set; }

		bool CanRetry { get; set; }

		string ErrorTitle { get; set; }

		string ErrorMessage { get; set; }

		string ErrorDetails { get; set; }
	}

	public interface IResult<T> : IResult
	{
		T Value { get; set; }
	}
}
