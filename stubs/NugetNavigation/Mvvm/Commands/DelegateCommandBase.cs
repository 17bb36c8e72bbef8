// Stands in for the app maker's own NugetNavigation library (not available), written from the app's
// calls: the command base that DelegateCommand and DelegateCommand<T> (namespace NugetNavigation) share.
using System;
using System.Windows.Input;

namespace NugetNavigation.Mvvm.Commands
{
    public abstract class DelegateCommandBase : ICommand
    {
        public event EventHandler CanExecuteChanged;

        public abstract bool CanExecute(object parameter);

        public abstract void Execute(object parameter);
    }
}
