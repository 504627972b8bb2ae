namespace BelbeZa.MotionBench.Devices.Domain
{
    using System.ComponentModel.Composition;
    using BelbeZa.MotionBench.Connections.Applications.Services;
    using BelbeZa.MotionBench.Connections.Domain;
    using BelbeZa.MotionBench.Connections.Gateways.Interfaces;

    /// <summary>
    /// Makes a drive of every monitored device, with the parameter list of its comms profile and the
    /// write-access command of its gateway where the gateway offers one.
    /// </summary>
    [Export(typeof(IDeviceFactory))]
    internal class DeviceFactory : IDeviceFactory
    {
        private readonly IDiscoveryService discoveryService;

        [ImportingConstructor]
        public DeviceFactory(IDiscoveryService discoveryService)
        {
            this.discoveryService = discoveryService;
        }

        public Device Get(IMonitoredDevice monitoredDevice)
        {
            IGatewayWriteAccessService writeAccessService;
            var drive = new Drive(monitoredDevice,
                this.discoveryService.TryGetGatewayServiceOfEndPoint(monitoredDevice.EndPoint, out writeAccessService)
                    ? writeAccessService.GetWriteAccessCommand(monitoredDevice.EndPoint)
                    : null);
            drive.InitialiseParameterList(monitoredDevice.BaseDevice);
            return drive;
        }
    }
}
