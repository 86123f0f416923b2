/*
 * Exposes a view-model method as a WPF command through reflection, with an optional bool property
 * deciding availability; changes to that property are forwarded as CanExecuteChanged.
 */
using System;
using System.ComponentModel;
using System.Reflection;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;

namespace VALMEBEX.Update.Common.UI.Framework
{
	public class ReflectiveCommand : ICommand
	{
		public event EventHandler CanExecuteChanged = delegate { };
		private readonly PropertyInfo canExecute;
		private readonly MethodInfo execute;
		private readonly object viewModel;
		private bool isExecuting;

		public ReflectiveCommand(object viewModel, MethodInfo execute, PropertyInfo canExecute)
		{
			this.viewModel = viewModel;
			this.execute = execute;
			this.canExecute = canExecute;


			var notify = this.viewModel as INotifyPropertyChanged;
			if (notify != null && this.canExecute != null)
			{
				notify.PropertyChanged += (s, e) =>
				{
					if (e.PropertyName == this.canExecute.Name)
					{
						CanExecuteChanged(this, EventArgs.Empty);
					}
				};
			}
		}

		public bool CanExecute(object parameter)
		{
			// Without a property the command can always run; otherwise the getter must return a
			// bool.
			return canExecute == null || (bool)canExecute.GetValue(viewModel, null);
		}

		public void Execute(object parameter)
		{
			Action action = () =>
			{
				if (!isExecuting)
				{
					isExecuting = true;
					try
					{
						execute.Invoke(viewModel, null);
					}
					finally
					{
						isExecuting = false;
					}
				}
			};
			// Execute only queues the call and returns before the method runs; isExecuting drops a
			// queued call that starts while this command is still running, e.g. reentered through
			// a nested message loop.
			Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, action);
		}
	}
}
