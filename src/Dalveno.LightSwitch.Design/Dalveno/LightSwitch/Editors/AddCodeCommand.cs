/*
 * Adapts a parameterless Action to WPF's ICommand: CanExecute always returns true, and Execute
 * ignores its parameter and runs the action.
 */
namespace Dalveno.LightSwitch.Editors {
    using System;
    using System.Windows.Input;

    // launches an add-code command
    public class AddCodeCommand : ICommand {
        Action _action;

        public AddCodeCommand(Action action) {
            _action = action;
        }

        public bool CanExecute(object parameter) {
            return true;
        }

        public event EventHandler CanExecuteChanged;

        public void Execute(object parameter) {
            _action();
        }
    }
}
