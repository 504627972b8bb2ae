using System.ComponentModel;

namespace BelbeZa.MotionBench.Foundation
{
    /// <summary>
    /// Raises change notifications of its own and passes on those of the object it wraps (for a
    /// device, the monitored device's Name and IsOnline), with itself as sender.
    /// </summary>
    public abstract class NotificationObject : INotifyPropertyChanged
    {
        /// <summary>
        /// A null source is accepted, so a derived constructor can make its own argument check.
        /// </summary>
        protected NotificationObject(INotifyPropertyChanged source)
        {
            if (source != null)
            {
                source.PropertyChanged += (s, e) => OnPropertyChanged(e.PropertyName);
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
