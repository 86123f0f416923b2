/*
 * Wraps a parameterless delegate as a WPF command whose availability is a plain flag.
 */
using System;
using System.Windows.Input;

namespace VALMEBEX.Update.Common.UI.Framework
{
	public class ActionCommand : ICommand
	{
		private readonly Action handler;
		private bool isEnabled;

		public ActionCommand(Action handler)
		{
			this.handler = handler;
			IsEnabled = true;
		}

		public bool IsEnabled
		{
			get { return isEnabled; }
			set
			{
				// The event fires only on a real change; the constructor's switch to true raises
				// nothing because no handler is attached yet.
				if (value == isEnabled)
				{
					return;
				}
				isEnabled = value;
				if (CanExecuteChanged != null)
				{
					CanExecuteChanged(this, EventArgs.Empty);
				}
			}
		}

		public bool CanExecute(object parameter)
		{
			return IsEnabled;
		}

		public event EventHandler CanExecuteChanged;

		/// <summary>
		/// The parameter is ignored, and the handler runs on whichever thread calls Execute.
		/// </summary>
		public void Execute(object parameter)
		{
			handler();
		}
	}
}
