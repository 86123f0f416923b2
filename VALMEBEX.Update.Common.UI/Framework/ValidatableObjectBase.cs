/*
 * Validates a view model's properties against fluent rules declared through RuleFor and reports
 * failures through IDataErrorInfo. Each rule holds filters (When), checks (Must), a message and
 * the names of properties it depends on. The indexer runs one property's rules when asked and
 * keeps the failing message for each property in a shared dictionary. After each failure or
 * cleared error it re-announces HasValidationErrors, ValidationErrors and ValidationErrorMessage.
 * A binder can read a property's dependencies so it can re-validate that property when they
 * change.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace VALMEBEX.Update.Common.UI.Framework
{
  using System.ComponentModel;
  using System.Linq.Expressions;

  public abstract class ValidatableObjectBase<T> : NotifyPropertyChangedBase<T>, IDataErrorInfoExt where T : ValidatableObjectBase<T>
  {
    private bool hasValidationErrors;

    public bool HasValidationErrors
    {
      get
      {
        return hasValidationErrors;
      }

      set
      {
        hasValidationErrors = value;
        RaisePropertyChanged (x => x.HasValidationErrors);
      }
    }

    public void ForceValidationErrorNotification()
    {
      NotifyErrorStateChanged();
    }

    string IDataErrorInfo.this[string columnName]
    {
      get
      {
        // A property with no registered getter is never validated and always yields an empty
        // message.
        if (PropertyGetters.ContainsKey (columnName))
        {
          var value = PropertyGetters[columnName] (this as T);
          var requirement = GetPropertyInfo (columnName);

          // Rules run in the order they were added, and the first applicable rule that fails
          // decides the message. For example, with a required rule and then a length rule on the
          // same property, only the required message shows when both fail.
          foreach (var req in requirement.RuleExpressions)
          {
            var filtersMatched = true;

            foreach (var filter in req.FilterFuncs)
            {
              if (! filter (this as T))
              {
                filtersMatched = false;
                break;
              }
            }

            // A rule with no When filters always applies, and a rule with no Must checks never
            // fails.
            if (filtersMatched)
            {
              var matches = true;

              foreach (var func in req.ValidationFuncs)
              {
                if (! func (value))
                {
                  matches = false;
                  break;
                }
              }

              if (! matches)
              {
                // A message function set by WithMessage(Func) wins over the fixed text and is
                // called each time the rule fails.
                var message = req.MessageFunc != null ? req.MessageFunc() : req.Message;
                validationErrors[columnName] = message;
                NotifyErrorStateChanged();
                return message;
              }
            }
          }

          // Reached only when no applicable rule failed, so an earlier error for this property is
          // cleared and the error state is announced again.
          if (validationErrors.ContainsKey (columnName))
          {
            validationErrors.Remove (columnName);
            NotifyErrorStateChanged();
          }
        }

        return String.Empty;
      }
    }

    public IEnumerable<ValidationError> ValidationErrors
    {
      get
      {
        // Errors are sorted by property name, so the list has a stable order whatever the
        // dictionary's internal order. ToList returns a snapshot.
        return
          validationErrors.OrderBy(item => item.Key).Select (item => new ValidationError {
            PropertyName = item.Key,
            Message = item.Value
          }).ToList();
      }
    }

    public string ValidationErrorMessage
    {
      get
      {
        // Joins messages with newlines in property-name order, e.g. {B: "y", A: "x"} gives "x\ny".
        // With no errors the result is null rather than empty, because Aggregate would throw on an
        // empty sequence.
        if (validationErrors.Any())
        {
          return validationErrors.OrderBy (item => item.Key).Select (item => item.Value).Aggregate ((i, j) => i + "\n" + j);
        }

        return null;
      }
    }

    string IDataErrorInfo.Error
    {
      get
      {
        return ValidationErrorMessage;
      }
    }

    public IPropertyRuleExpression<T, TProperty> RuleFor<TProperty> (Expression<Func<T, TProperty>> expression)
    {
      // Each call adds a new rule to the property's list, so two RuleFor calls for the same
      // property give two separately evaluated rules.
      var propertyName = GetPropertyName (expression);
      var info = GetPropertyInfo (propertyName);
      var rule = new PropertyRuleExpression<TProperty>();
      info.RuleExpressions.Add (rule);
      return rule;
    }

    IEnumerable<string> IDataErrorInfoExt.GetDependenciesForModelProperty (string propertyName)
    {
      // Gathers the DependsOn names from all of the property's rules and removes duplicates.
      return GetPropertyInfo (propertyName).RuleExpressions.SelectMany (item => item.DependsOnProperties, (item, item2) => item2).Distinct();
    }

    private void NotifyErrorStateChanged()
    {
      // HasValidationErrors is recomputed from the dictionary each time rather than tracked on its
      // own.
      HasValidationErrors = validationErrors.Any();
      RaisePropertyChanged (x => x.ValidationErrors);
      RaisePropertyChanged (x => x.ValidationErrorMessage);
    }

    private readonly IDictionary<string, string> validationErrors = new Dictionary<string, string>();

    private class PropertyRuleExpression<TProperty> : PropertyRuleExpression, IPropertyRuleExpression<T, TProperty>
    {
      public IPropertyRuleExpression<T, TProperty> Must (Func<TProperty, bool> validationFunc)
      {
        // Wraps the typed check so it can take the untyped value that the indexer reads through
        // PropertyGetters.
        ValidationFuncs.Add (o => validationFunc ((TProperty) o));
        return this;
      }

      public IPropertyRuleExpression<T, TProperty> When (Func<T, bool> filterFunc)
      {
        FilterFuncs.Add (filterFunc);
        return this;
      }

      public IPropertyRuleExpression<T, TProperty> WithMessage (string message)
      {
        Message = message;
        return this;
      }

      public IPropertyRuleExpression<T, TProperty> DependsOn<TProperty2> (Expression<Func<T, TProperty2>> expression)
      {
        DependsOnProperties.Add (GetPropertyName (expression));
        return this;
      }

      public IPropertyRuleExpression<T, TProperty> WithMessage (Func<string> message)
      {
        MessageFunc = message;
        return this;
      }
    }
  }
}
