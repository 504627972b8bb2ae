using System.ComponentModel;

namespace BelbeZa.MotionBench.Foundation
{
    /// <summary>
    /// Base of the services and documents that can be bound: raises PropertyChanged with this
    /// object as sender.
    /// </summary>
    public abstract class DataModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
