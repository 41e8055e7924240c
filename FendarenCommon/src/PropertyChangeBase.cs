/*
 * Gives bindable models one helper that raises PropertyChanged with a property name, skipped when
 * nothing is subscribed.
 */
using System.ComponentModel;

namespace FendarenCommon
{
    /// <summary>
    /// Base of the bindable models.
    /// </summary>
    public class PropertyChangeBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void NotifyPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
