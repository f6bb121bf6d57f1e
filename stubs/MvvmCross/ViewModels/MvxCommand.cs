// Stand-in for MvvmCross 3's MvxCommand: runs its action only when it can execute.
using System;
using System.Windows.Input;

namespace Cirrious.MvvmCross.ViewModels
{
    /// <summary>
    /// Runs its action only when the optional guard is absent or true; change notices fire
    /// synchronously.
    /// </summary>
    public class MvxCommand : ICommand
    {
        private readonly Action _execute;
        private readonly Func<bool> _canExecute;

        public MvxCommand(Action execute, Func<bool> canExecute = null)
        {
            _execute = execute;
            _canExecute = canExecute;
        }

        public event EventHandler CanExecuteChanged;

        public bool CanExecute(object parameter = null)
        {
            return _canExecute == null || _canExecute();
        }

        public void Execute(object parameter = null)
        {
            if (CanExecute(parameter))
            {
                _execute();
            }
        }

        public void RaiseCanExecuteChanged()
        {
            var handler = CanExecuteChanged;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }
    }
}
