namespace BelbeZa.MotionBench.Devices.Applications.Services
{
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using BelbeZa.MotionBench.Connections.Gateways.Interfaces;
    using BelbeZa.MotionBench.Devices.Domain;

    /// <summary>
    /// Defines the device service.
    /// </summary>
    public interface IDeviceService : INotifyPropertyChanged
    {
        /// <summary>
        /// Gets the collection of devices.
        /// </summary>
        /// <value>The devices.</value>
        ReadOnlyObservableCollection<Device> Devices { get; }

        /// <summary>
        /// Gets or sets the active device.
        /// </summary>
        /// <value>The device for reference parameter handling.</value>
        Device ActiveDevice { get; set; }
    }
}
