using System;
using System.Windows.Input;

namespace BelbeZa.MotionBench.Foundation
{
    /// <summary>
    /// A command that calls a delegate, with or without the command parameter. Without a
    /// can-execute delegate it can always execute.
    /// </summary>
    public class DelegateCommand : ICommand
    {
        private readonly Action<object> execute;
        private readonly Func<object, bool> canExecute;

        public DelegateCommand(Action execute, Func<bool> canExecute = null)
            : this(parameter => execute(), canExecute == null ? (Func<object, bool>)null : parameter => canExecute())
        {
        }

        public DelegateCommand(Action<object> execute, Func<object, bool> canExecute = null)
        {
            this.execute = execute;
            this.canExecute = canExecute;
        }

        public event EventHandler CanExecuteChanged;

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
