using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq.Expressions;

namespace VALMEBEX.Update.Common.UI.Framework
{
	/// <summary>
	/// Property change notification that also names the model's properties, so the binder knows
	/// which bindings to validate.
	/// </summary>
	public interface INotifyPropertyChangedExt : INotifyPropertyChanged
	{
		IEnumerable<string> ModelPropertyNames { get; }
	}

	public interface INotifyPropertyChangedExt<T> : INotifyPropertyChangedExt
	{
		IPropertyChangeExpression CallbackFor<TProperty>(Expression<Func<T, TProperty>> expression);
	}
}
