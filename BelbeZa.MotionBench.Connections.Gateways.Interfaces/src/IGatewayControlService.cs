using System;

namespace BelbeZa.MotionBench.Connections.Gateways.Interfaces
{
    /// <summary>
    /// Reads and changes device access control. It raises AccessControlChanged to report a new
    /// value.
    /// </summary>
    public interface IGatewayControlService:IGatewayService
    {
        /// <summary>
        /// This event is fired when the device access control has changed. 
        /// </summary>     
        event EventHandler<DeviceAccessControlChangedEventArgs> AccessControlChanged;

        /// <summary>
        /// Sets the device access control.
        /// </summary>
        /// <param name="endPoint">The device end point.</param>
        /// <param name="access">The access control.</param>
        /// <returns>True if success, false otherwise.</returns>
        bool TrySetAccessControl(DeviceEndPoint endPoint, DeviceAccessControl access);

        /// <summary>
        /// Gets the access control.
        /// </summary>
        /// <param name="endPoint">The end point.</param>
        /// <returns>An instance of <see cref="DeviceAccessControl"/> representing the device access control.</returns>
        DeviceAccessControl GetAccessControl(DeviceEndPoint endPoint);
    }
}
