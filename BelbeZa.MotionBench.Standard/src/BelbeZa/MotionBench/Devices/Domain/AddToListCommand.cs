/*
 * Wraps adding a parameter table entry in a command that UI controls can bind to. It runs only
 * when handed a ParameterTableEntry, and then passes that entry to the view model given at
 * construction. WPF rechecks whether it can run whenever the command manager suggests a requery.
 */
using System;
using System.Windows.Input;

namespace BelbeZa.MotionBench.Devices.Domain
{
    public class AddToListCommand : ICommand
    {
        private ParameterTableViewModel vp;

        public AddToListCommand(ParameterTableViewModel parameterTableViewModel)
        {
            this.ParameterTableViewModel = parameterTableViewModel;
        }

        /// <summary>
        /// Forwarding to RequerySuggested makes WPF recheck CanExecute on its own requery events,
        /// so nothing here needs to raise this event.
        /// </summary>
        public event EventHandler CanExecuteChanged
        {
            add
            {
                System.Windows.Input.CommandManager.RequerySuggested += value;
            }
            remove
            {
                System.Windows.Input.CommandManager.RequerySuggested -= value;
            }
        }

        public ParameterTableViewModel ParameterTableViewModel
        {
            get { return vp; }
            private set { vp = value; }
        }

        #region ICommand Members

        public bool CanExecute(object parameter)
        {
            // A null parameter, or one that is not an entry, gives false, which disables the bound
            // control.
            return (parameter as ParameterTableEntry) != null;
        }

        public void Execute(object parameter)
        {
            this.ParameterTableViewModel.AddEntry(parameter as ParameterTableEntry);
        }

        #endregion
    }
}
