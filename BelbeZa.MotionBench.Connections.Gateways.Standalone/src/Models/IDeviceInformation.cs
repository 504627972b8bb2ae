/*
 * Read-only contract for a device's identity: id, vendor and product codes, IP address,
 * description and serial number, without the version fields DeviceInformation also carries.
 */
using System.Net;

namespace BelbeZa.MotionBench.Connections.Gateways.Standalone.Models
{
    public interface IDeviceInformation
    {
        int Id
        {
            get;
        }
        int VendorId
        {
            get;
        }
        int ProductCode
        {
            get;
        }
        IPAddress IPAddress
        {
            get;
        }
        string Description
        {
            get;
        }
        string SerialNumber
        {
            get;
        }
    }
}
