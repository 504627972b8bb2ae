/*
 * Hands out an IExecutable write-access command for a given device endpoint.
 */
using BelbeZa.MotionBench.Foundation;

namespace BelbeZa.MotionBench.Connections.Gateways.Interfaces
{
    public interface IGatewayWriteAccessService : IGatewayService
    {
        IExecutable GetWriteAccessCommand(DeviceEndPoint id);
    }
}
