/*
 * Base for view models that raise PropertyChanged by name or by a property lambda and also run
 * callbacks registered per property. CallbackFor adds a PropertyChangeExpression under the
 * property's name; each RaisePropertyChanged for that name fires the event first, then triggers
 * every expression registered for it, at once or after a debounce delay. A static table of
 * compiled getters, built once per closed T, reads any instance property by name without
 * reflection on each call.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Windows.Threading;

namespace VALMEBEX.Update.Common.UI.Framework
{
    /// <summary>
    /// Abstract base class for implementing viewmodels.
    /// 
    /// Implements the INotifyPropertyChanged interface.  In addition, it allows a view model to
    /// state explicitly that when the value of a particular model changes, one or more 
    /// viewmodel properties have changed.
    /// 
    /// For example:
    /// 
    ///    CallbackFor( x => x.CanSave )
    ///         .When( x => x.Name, x => x.TelephoneNumber );
    ///
    /// </summary>
    /// <typeparam name="T">The viewmodel</typeparam>
    public abstract class NotifyPropertyChangedBase<T> : INotifyPropertyChangedExt<T> where T : NotifyPropertyChangedBase<T>
    {
        /// <summary>
        /// Compiles i =&gt; (object)i.Property once, so later reads cost a delegate call instead of
        /// reflection; value types are boxed, e.g. an int property comes back as a boxed int.
        /// </summary>
        private static Func<T, object> GetValueGetter(PropertyInfo property)
        {
            ParameterExpression instance = Expression.Parameter(typeof(T), "i");
            var tryCast = System.Linq.Expressions.Expression.TypeAs(System.Linq.Expressions.Expression.Property(instance, property), typeof(object));
            return (Func<T, object>)System.Linq.Expressions.Expression.Lambda(tryCast, instance).Compile();
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Initialized once per closed type T, keyed by the names of T's public instance
        /// properties, inherited ones included.
        /// </summary>
        protected static readonly Dictionary<string, Func<T, object>> PropertyGetters = typeof (T).GetProperties()
                                                                                                  .Where(p => !p.GetGetMethod().IsStatic)
                                                                                                  .ToDictionary(p => p.Name,
                                                                                                                GetValueGetter);

        public IEnumerable<string> ModelPropertyNames
        {
            get { return PropertyGetters.Select(item => item.Key); }
        }

        private readonly IDictionary<string, PInfo> propertyInfo = new Dictionary<string, PInfo>();

        /// <summary>
        /// Groups the callbacks and rules registered for one property name, held per instance.
        /// </summary>
        protected class PInfo
        {
            public PInfo()
            {
                ChangeExpressions = new List<PropertyChangeExpression>();
                RuleExpressions = new List<PropertyRuleExpression>();
            }

            public IList<PropertyChangeExpression> ChangeExpressions { get; private set; }
            public IList<PropertyRuleExpression> RuleExpressions { get; private set; }
        }

        /// <summary>
        /// Adds a new expression on each call, so two calls for one property give two independent
        /// callbacks; the caller sets them up via Is and DelayedBy on the returned object.
        /// </summary>
        public IPropertyChangeExpression CallbackFor<TProperty>(Expression<Func<T, TProperty>> expression)
        {
            string propertyName = GetPropertyName(expression);
            PInfo info = GetPropertyInfo(propertyName); 

            var propertyChangeExpression = new PropertyChangeExpression();
            info.ChangeExpressions.Add(propertyChangeExpression);
            return propertyChangeExpression;
        }

        protected virtual void RaisePropertyChanged<TProperty>(Expression<Func<T, TProperty>> expression)
        {
            RaisePropertyChanged(GetPropertyName(expression));
        }

        /// <summary>
        /// Any name is accepted: an unknown one gets an empty entry, so only the event fires.
        /// Subscribers see the event before the callbacks run, all on the calling thread.
        /// </summary>
        protected void RaisePropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }

            foreach (var propertyChangeExpression in GetPropertyInfo(propertyName).ChangeExpressions)
            {
                propertyChangeExpression.Trigger();
            }
        }

        protected static string GetPropertyName<TProperty>(Expression<Func<T, TProperty>> expression)
        {
            // Accepts x => x.Name and, for value-type properties, x => (object)x.Name, whose body
            // is a Convert node; a path such as x => x.A.B yields the last member, B. Anything
            // else throws.
            var lambda = expression as LambdaExpression;
            if(lambda != null)
            {
                var member = lambda.Body as MemberExpression;
                var unary = lambda.Body as UnaryExpression;

                if (unary != null)
                {
                    if(unary.NodeType == ExpressionType.Convert)
                    {
                        member = unary.Operand as MemberExpression;
                    }
                }

                if(member != null)
                {
                    return member.Member.Name;
                }
            }
            throw new ArgumentException("Must be a LambdaExpression (e.g. x => x.Name)", "expression");
        }

        protected PInfo GetPropertyInfo(string propertyName)
        {
            PInfo info;
            if (!propertyInfo.TryGetValue(propertyName, out info))
            {
                info = new PInfo();
                propertyInfo.Add(propertyName, info);
            }

            return info;
        }

        protected class PropertyChangeExpression : IPropertyChangeExpression
        {
            private IList<Action> Actions { get; set; }
            /// <summary>
            /// Null unless DelayedBy was called; then Trigger debounces instead of running the
            /// actions at once.
            /// </summary>
            private DispatcherTimer Timer { get; set; }
            public PropertyChangeExpression()
            {
                Actions = new List<Action>();
            }

            public IPropertyChangeExpression Is(Action action)
            {
                Actions.Add(action);
                return this;
            }

            public IPropertyChangeExpression DelayedBy(  TimeSpan timeSpan )
            {
                // The timer is bound to the current thread's dispatcher, so it must be created on
                // the UI thread for the actions to run there; it starts disabled so that nothing
                // fires before the first Trigger.
                Timer = new DispatcherTimer( timeSpan, DispatcherPriority.Normal, OnTimer, Dispatcher.CurrentDispatcher );
                Timer.IsEnabled = false;
                return this;
            }

            public IPropertyChangeExpression ExecuteNow()
            {
                TriggerInternal();
                return this;
            }

            public void Trigger()
            {
                // Restarting on each trigger debounces: with a 500 ms delay, changes at 0, 200 and
                // 400 ms run the actions once, near 900 ms.
                if (Timer != null)
                {
                    Timer.Stop();
                    Timer.Start();
                }
                else
                {
                    TriggerInternal();
                }
            }

            private void OnTimer(object sender, EventArgs e)
            {
                // Stopping first makes the timer fire once per burst of triggers.
                Timer.Stop();
                TriggerInternal();
            }

            /// <summary>
            /// Actions run in registration order; an exception skips the rest and propagates to the
            /// raiser or the dispatcher.
            /// </summary>
            private void TriggerInternal()
            {
                foreach (var action in Actions)
                {
                    action();
                }
            }
        }

        protected class PropertyRuleExpression
        {
            public PropertyRuleExpression()
            {
                ValidationFuncs = new List<Func<object, bool>>();
                FilterFuncs = new List<Func<T, bool>>();
                DependsOnProperties = new List<string>();

                Message = "Validation failed.";
            }

            public IList<Func<object, bool>> ValidationFuncs { get; private set; }
            public IList<Func<T, bool>> FilterFuncs { get; private set; }
            public IList<string> DependsOnProperties { get; private set; }
            public string Message { get; protected set; }
            public Func<string> MessageFunc { get; protected set; }
        }
    }
}
