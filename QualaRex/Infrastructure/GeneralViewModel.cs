/*
 * Properties write through SetProperty, which updates the backing field and raises PropertyChanged
 * only when the value actually changes.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace QualaRex.Infrastructure
{
    /// <summary>
    /// Base of the view models: a Title and change notification for bound views.
    /// </summary>
    public class GeneralViewModel : INotifyPropertyChanged
    {
        string title = string.Empty;
        public string Title
        {
            get => title;
            set => SetProperty(ref title, value);
        }

        protected bool SetProperty<T>(ref T backingStore, T value, [CallerMemberName] string propertyName = "")
        {
            // An equal value returns false and raises no event, as when Title is set to its
            // current text; the caller's member name supplies the property name.
            if (EqualityComparer<T>.Default.Equals(backingStore, value))
                return false;

            backingStore = value;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
            return true;
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
