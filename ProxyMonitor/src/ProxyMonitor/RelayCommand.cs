/*
 * Runs the given action as a WPF ICommand. CanExecute allows the command when no predicate was
 * given, or when the predicate returns true for the parameter. CanExecuteChanged hands its
 * handlers to CommandManager.RequerySuggested, so WPF re-queries the state on its own input events
 * and the command never raises the event itself.
 */
using System;
using System.Windows.Input;

namespace ProxyMonitor
{
    /// <summary>
    /// A command that runs the given action when the predicate, if any, allows it.
    /// </summary>
    public class RelayCommand : ICommand
    {
        private readonly Action<object> execute;
        private readonly Predicate<object> canExecute;

        public RelayCommand(Action<object> execute, Predicate<object> canExecute)
        {
            this.execute = execute;
            this.canExecute = canExecute;
        }

        public event EventHandler CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        public bool CanExecute(object parameter)
        {
            return canExecute == null || canExecute(parameter);
        }

        public void Execute(object parameter)
        {
            execute(parameter);
        }
    }
}
