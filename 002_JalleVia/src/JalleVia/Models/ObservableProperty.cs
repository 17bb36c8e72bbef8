using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace JalleVia.Models
{
    /// <summary>
    /// Base of the bindable models: SetProperty stores a value and raises PropertyChanged when it
    /// differs from the one held.
    /// </summary>
    public class ObservableProperty : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected bool SetProperty<T>(ref T backingStore, T value, [CallerMemberName] string propertyName = null)
        {
            if (EqualityComparer<T>.Default.Equals(backingStore, value))
                return false;
            backingStore = value;
            OnPropertyChanged(propertyName);
            return true;
        }

        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
