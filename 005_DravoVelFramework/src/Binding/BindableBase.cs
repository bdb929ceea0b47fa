/*
 * Base for bindable classes that implement INotifyPropertyChanged. A subclass setter calls
 * SetProperty, which compares the values with Equals, stores the new one and raises
 * PropertyChanged only on a real change; CallerMemberName supplies the property name.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace DravoVel.Framework.Binding
{
    /// <summary>
    /// 通过继承该类，使该类具有可绑定的功能
    /// </summary>
    public class BindableBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected bool SetProperty<T>(ref T storage, T value, [CallerMemberName] string propertyName = null)
        {
            if (Equals(storage, value))
            {
                return false;
            }
            storage = value;
            this.OnPropertyChanged(propertyName);
            // Returning true lets the caller run follow-up work only when the value actually
            // changed.
            return true;
        }

        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
