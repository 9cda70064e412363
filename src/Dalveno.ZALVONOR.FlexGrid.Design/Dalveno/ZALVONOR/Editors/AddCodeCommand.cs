/*
 * Adapts an Action to ICommand so a hyperlink can run it: CanExecute always returns true, and
 * Execute ignores its parameter and calls the stored action.
 */
using System;
using System.Windows.Input;

namespace Dalveno.ZALVONOR.Editors
{
	class AddCodeCommand : ICommand
	{
		private Action _action;

		public AddCodeCommand(Action action)
		{
			_action = action;
		}

		#region ICommand

		public bool CanExecute(object parameter)
		{
			return true;
		}

		public event EventHandler CanExecuteChanged;

		public void Execute(object parameter)
		{
			_action();
		}

		#endregion
	}
}
