/*
 * Carries a device endpoint and its new access level to handlers of the AccessControlChanged event
 * declared by IGatewayControlService.
 */
using System;

namespace BelbeZa.MotionBench.Connections.Gateways.Interfaces
{
    /// <summary>
    /// This enum is to describe the access control.
    /// </summary>
    public enum DeviceAccessControl
    {
        None,
        Full,
    }

    public class DeviceAccessControlChangedEventArgs:EventArgs
    {
        /// <summary>
        /// Both values are set only here, because the property setters are private.
        /// </summary>
        public DeviceAccessControlChangedEventArgs(DeviceEndPoint endPoint, DeviceAccessControl newValue)
        {
            EndPoint = endPoint;
            NewValue = newValue;
        }

        public DeviceEndPoint EndPoint{get;private set;}

        public DeviceAccessControl NewValue{get;private set;}
    }
}
