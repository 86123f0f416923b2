/*
 * Gives view models localized strings, view-state flags raised as property changes, and helpers
 * that run work on a background thread or the UI thread through DispatcherHelper. It also provides
 * a fluent command builder. A command built through Command runs its action on Execute. When names
 * a boolean view-model property, and the command's enabled state is re-read from it through a
 * callback registered on that property.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;

namespace VALMEBEX.Update.Common.UI.Framework
{
  using VALMEBEX.Update.Common.Framework.I18N;
  using DaysOfTheWeek = Microsoft.Win32.TaskScheduler.DaysOfTheWeek;

  public abstract class ViewModelBase<TViewModel> : ValidatableObjectBase<TViewModel>, IViewModel where TViewModel : ViewModelBase<TViewModel>
  {
    public I18NProperties I18N
    {
      get
      {
        return I18NProperties.Instance;
      }
    }

    protected string GetTranslatedDaysOfTheWeek (DaysOfTheWeek day)
    {
      // AllDays gets one daily label instead of a list of seven day names.
      if (day == DaysOfTheWeek.AllDays)
      {
        return I18N.SettingsDailyTrigger;
      }

      // Names each set day through DayOfWeek, whose numbers index DayNames from Sunday = 0, so
      // combined flags list their days, e.g. "Monday, Wednesday".
      return string.Join (", ", Enum.GetValues (typeof (DayOfWeek)).Cast<DayOfWeek>()
        .Where (x => day.HasFlag (ConvertToAndFromDayOfWeek<DaysOfTheWeek, DayOfWeek> (x)))
        .Select (x => CultureInfo.CurrentCulture.DateTimeFormat.DayNames[(int)x]));
    }

    /// <summary>
    /// Converts between two enum types by member name, so Monday maps to Monday. If day's name
    /// cannot be parsed as T, the result is default(T).
    /// </summary>
    protected T ConvertToAndFromDayOfWeek<T, U> (U day) where T : struct
    {
      T value;

      if (!Enum.TryParse (day.ToString(), out value))
      {
        return default (T);
      }

      return value;
    }

    protected bool IsInDesignMode
    {
      get
      {
        return MvvmHelpers.IsInDesignMode;
      }
    }

    public bool IsViewActive
    {
      get
      {
        return isViewActive;
      }
      set
      {
        isViewActive = value;
        RaisePropertyChanged(x => x.IsViewActive);
      }
    }

    public bool IsViewBusy
    {
      get
      {
        return isViewBusy;
      }
      set
      {
        isViewBusy = value;
        RaisePropertyChanged (x => x.IsViewBusy);
      }
    }

    protected void ExecuteInBackground<T> (Func<T> run, Action<IResult<T>> onCompletion)
    {
      DispatcherHelper.ExecuteOnSeparateThread (run, onCompletion);
    }

    protected void ExecuteInBackground (Action run, Action<IResult<object>> onCompletion)
    {
      // Adapts a void action to the generic overload by returning null, so completion is reported
      // through the same path with a null result.
      ExecuteInBackground (() => { run(); return null;}, onCompletion);
    }

    protected void ExecuteOnUiThread (Action action)
    {
      DispatcherHelper.ExecuteOnUiThread (action);
    }

    public ICommandExpression<TViewModel> Command
    {
      get
      {
        // Each access creates a new builder, so each command is set up on its own, e.g.
        // Command.When(x => x.CanSave).Is(Save).
        return new CommandExpression (this as TViewModel);
      }
    }


    private bool isViewActive;
    private bool isViewBusy;

    public class CommandExpression : ICommandExpression<TViewModel>
    {
      public CommandExpression (TViewModel viewModel)
      {
        this.viewModel = viewModel;
      }

      public void Execute (object parameter)
      {
        if (action != null)
        {
          action();
        }
      }

      public bool CanExecute (object parameter)
      {
        // Stays true until When supplies a property, so a command without When is always enabled.
        return canExecute;
      }

      public event EventHandler CanExecuteChanged;

      public ICommandExpression<TViewModel> When (Expression<Func<TViewModel, bool>> booleanProperty)
      {
        // Reads the property through the shared getter table, so the expression must name a
        // property that has a registered getter.
        var name = GetPropertyName (booleanProperty);
        var getter = PropertyGetters[name];

        Action refreshState = () => SetCanExecute ((bool) getter (viewModel));

        // Registers refreshState to run when the property changes, then runs it once so the
        // initial enabled state matches the current value.
        viewModel.CallbackFor (booleanProperty).Is (refreshState);
        refreshState ();
        return this;
      }

      public ICommandExpression<TViewModel> Is (Action doAction)
      {
        action = doAction;
        return this;
      }

      private void SetCanExecute (bool value)
      {
        canExecute = value;

        if (CanExecuteChanged != null)
        {
          // Tells bound controls to query CanExecute again after the state changes.
          CanExecuteChanged (this, new EventArgs());
        }
      }


      private readonly TViewModel viewModel;
      private Action action;
      private bool canExecute = true;
    }
  }
}
