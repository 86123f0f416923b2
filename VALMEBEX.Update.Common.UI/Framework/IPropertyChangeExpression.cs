using System;

namespace VALMEBEX.Update.Common.UI.Framework
{
	/// <summary>
	/// Actions run when a property changes: CallbackFor(x => x.Name).Is(...).
	/// </summary>
	public interface IPropertyChangeExpression
	{
		IPropertyChangeExpression Is(Action action);

		/// <summary>
		/// Runs the actions once, the given time after the last change of a burst.
		/// </summary>
		IPropertyChangeExpression DelayedBy(TimeSpan timeSpan);

		IPropertyChangeExpression ExecuteNow();
	}
}
