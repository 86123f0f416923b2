using System;
using System.Linq.Expressions;
using System.Windows.Input;

namespace VALMEBEX.Update.Common.UI.Framework
{
	/// <summary>
	/// A command built fluently: Command.When(x => x.CanSave).Is(Save).
	/// </summary>
	public interface ICommandExpression<TViewModel> : ICommand
	{
		ICommandExpression<TViewModel> When(Expression<Func<TViewModel, bool>> booleanProperty);

		ICommandExpression<TViewModel> Is(Action doAction);
	}
}
