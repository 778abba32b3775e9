using System;
using System.Windows.Input;

namespace Enhanced.Mobile.Infrastructure
{
    /// <summary>
    /// Runs a synchronous action; it can always execute.
    /// </summary>
    public class DelegateCommand<T> : ICommand
    {
        private readonly Action<T> _execute;

        public DelegateCommand(Action<T> execute)
        {
            _execute = execute;
        }

        public event EventHandler CanExecuteChanged;

        public bool CanExecute(object parameter)
        {
            return true;
        }

        public void Execute(object parameter)
        {
            _execute(parameter == null ? default : (T)parameter);
        }
    }

    /// <summary>
    /// The parameterless form of DelegateCommand&lt;T&gt;.
    /// </summary>
    public class DelegateCommand : DelegateCommand<object>
    {
        public DelegateCommand(Action execute)
            : base(_ => execute())
        {
        }
    }
}
