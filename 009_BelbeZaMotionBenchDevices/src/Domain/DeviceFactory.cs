namespace BelbeZa.MotionBench.Devices.Domain
{
    using System.ComponentModel.Composition;
    using BelbeZa.MotionBench.Connections.Domain;

    /// <summary>
    /// Makes a drive of every monitored device, with the parameter list of its comms profile.
    /// </summary>
    [Export(typeof(IDeviceFactory))]
    internal class DeviceFactory : IDeviceFactory
    {
        public Device Get(IMonitoredDevice monitoredDevice)
        {
            var drive = new Drive(monitoredDevice);
            drive.InitialiseParameterList(monitoredDevice.BaseDevice);
            return drive;
        }
    }
}
