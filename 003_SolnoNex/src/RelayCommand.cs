namespace SolnoNex
{
  using System;
  using System.Windows.Input;

  /// <summary>
  /// This is a 'relay' class that enables many different button commands to get routed
  /// to a certain common method in the view model object.  
  /// This class is an implementation of the ICommand interface.
  /// </summary>
  public class RelayCommand : ICommand
  {
    /// <summary>
    /// Constructor
    /// </summary>
    public RelayCommand(Action<object> execute) : this(execute, null)
    {
    }

    /// <summary>
    /// Constructor
    /// </summary>
    public RelayCommand(Action<object> execute, Predicate<object> canExecute)
    {
      if (execute == null)
      {
        // Checking for null here makes a missing action fail when the command is built, not when
        // it is first used.
        throw new ArgumentNullException("execute");
      }

      _execute = execute;
      _canExecute = canExecute;
    }

    #region ICommand Members

    /// <summary>
    /// Determines whether or not command is currently OK to execute.
    /// If this method returns true, the command is "enabled."
    /// </summary>
    [System.Diagnostics.DebuggerStepThrough]
    public bool CanExecute(object parameter)
    {
      // A command made without a predicate is always enabled.
      return _canExecute == null ? true : _canExecute(parameter);
    }

    /// <summary>
    /// Handlers are forwarded to CommandManager.RequerySuggested, so WPF re-queries CanExecute
    /// itself after input. That event holds its handlers weakly, so they must be kept alive by the
    /// subscriber.
    /// </summary>
    public event EventHandler CanExecuteChanged
    {
      add
      {
        CommandManager.RequerySuggested += value;
      }

      remove
      {
        CommandManager.RequerySuggested -= value;
      }
    }

    /// <summary>
    /// Executes the indicated command.
    /// </summary>
    public void Execute(object parameter)
    {
      _execute(parameter);
    }

    #endregion

    private readonly Action<object> _execute;
    private readonly Predicate<object> _canExecute;
  }
}
