/*
 * Exposes a device's firmware and bootloader versions as read-only Version values.
 */
using System;

namespace BelbeZa.MotionBench.Connections.Gateways.Interfaces
{
    public interface IDeviceInformationContext
    {
        Version FirmwareVersion
        {
            get;
        }

        Version BootloaderVersion
        {
            get;
        }
    }
}
