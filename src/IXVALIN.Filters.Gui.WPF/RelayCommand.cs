/*
 * Adapts a parameterless Action to ICommand. Execute ignores its parameter and runs the action,
 * and CanExecute always returns true.
 */
using System;
using System.Windows.Input;

namespace IXVALIN.Filters.Gui.WPF.Command
{
    public class RelayCommand : ICommand
    {
        private readonly Action<object> _action;

        public RelayCommand(Action action)
        {
            // The wrapping lambda drops the parameter.
            _action = param => action();
        }

        public bool CanExecute(object parameter)
        {
            return true;
        }

        public void Execute(object parameter)
        {
            _action(parameter);
        }

        public event EventHandler CanExecuteChanged;
    }
}
