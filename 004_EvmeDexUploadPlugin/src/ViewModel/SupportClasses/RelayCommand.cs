/*
 * ICommand that forwards Execute to a delegate supplied at construction and answers CanExecute
 * from an optional predicate, treating a missing predicate as always executable.
 */
using System;
using System.Diagnostics;
using System.Windows.Input;

namespace EvmeDex.UploadPlugin.ViewModel.SupportClasses
{
    public class RelayCommand : ICommand
    {
        private readonly Action<object> execute;
        private readonly Predicate<object> canExecute;

        public RelayCommand(Action<object> execute)
            : this(execute, null)
        {
        }

        public RelayCommand(Action<object> execute, Predicate<object> canExecute)
        {
            // A null execute delegate is rejected here, so Execute never calls a null delegate.
            if (execute == null)
            {
                throw new ArgumentNullException("execute");
            }

            this.execute = execute;
            this.canExecute = canExecute;
        }

        [DebuggerStepThrough]
        public bool CanExecute(object parameter)
        {
            // With no predicate, as with the one-argument constructor, the command is always
            // enabled.
            return this.canExecute == null || this.canExecute(parameter);
        }

        public event EventHandler CanExecuteChanged;
        public void Execute(object parameter)
        {
            this.execute(parameter);
        }
    }
}
