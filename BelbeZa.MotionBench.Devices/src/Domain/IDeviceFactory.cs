namespace BelbeZa.MotionBench.Devices.Domain
{
    using BelbeZa.MotionBench.Connections.Domain;

    /// <summary>
    /// Defines the factory interface for creating device instance.
    /// </summary>
    internal interface IDeviceFactory
    {
        /// <summary>
        /// Gets the device instance.
        /// </summary>
        /// <param name="monitoredDevice">The monitored device to be used to create the device instance.</param>
        /// <returns>The device instance.</returns>
        Device Get(IMonitoredDevice monitoredDevice);
    }
}
