// Stands in for the app maker's own NugetNavigation library (not available), written from the app's
// calls: commands that run an action, with or without the command parameter.
using System;
using NugetNavigation.Mvvm.Commands;

namespace NugetNavigation
{
    public class DelegateCommand : DelegateCommandBase
    {
        readonly Action execute;

        public DelegateCommand(Action execute)
        {
            this.execute = execute;
        }

        public override bool CanExecute(object parameter) => true;

        public override void Execute(object parameter) => execute();
    }

    public class DelegateCommand<T> : DelegateCommandBase
    {
        readonly Action<T> execute;

        public DelegateCommand(Action<T> execute)
        {
            this.execute = execute;
        }

        public override bool CanExecute(object parameter) => true;

        public override void Execute(object parameter) => execute(parameter == null ? default(T) : (T)parameter);
    }
}
