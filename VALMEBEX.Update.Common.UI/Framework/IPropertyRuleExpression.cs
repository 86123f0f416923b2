/*
 * Every method returns the same IPropertyRuleExpression<T, TProperty>, so one rule is built as a
 * single chain of calls.
 */
using System;
using System.Linq.Expressions;

namespace VALMEBEX.Update.Common.UI.Framework
{
	/// <summary>
	/// A validation rule on one property: RuleFor(x => x.Name).Must(...).WithMessage(...).
	/// </summary>
	public interface IPropertyRuleExpression<T, TProperty>
	{
		/// <summary>
		/// Must is given the property's value, while When, below, is given the whole T.
		/// </summary>
		IPropertyRuleExpression<T, TProperty> Must(Func<TProperty, bool> validationFunc);

		IPropertyRuleExpression<T, TProperty> When(Func<T, bool> filterFunc);

		IPropertyRuleExpression<T, TProperty> WithMessage(string message);

		IPropertyRuleExpression<T, TProperty> WithMessage(Func<string> message);

		IPropertyRuleExpression<T, TProperty> DependsOn<TProperty2>(Expression<Func<T, TProperty2>> expression);
	}
}
