/*
 * Looks up gateways and, by gateway name, their device endpoints and services; it also maps an
 * endpoint back to its gateway and tries to fetch that gateway's service of a requested type.
 */
using System.Collections.Generic;

using BelbeZa.MotionBench.Connections.Gateways.Interfaces;


namespace BelbeZa.MotionBench.Connections.Applications.Services
{
   public interface IDiscoveryService
   {
      IEnumerable<GatewayInformation> GetGateways();
      IEnumerable<DeviceEndPoint> GetGatewayEndpoints(string gatewayName);
      IEnumerable<IGatewayService> GetGatewayServices(string gatewayName);

      GatewayInformation GetGatewayOfEndPoint(DeviceEndPoint endPoint);

      bool TryGetGatewayServiceOfEndPoint<T>(DeviceEndPoint endPoint, out T service) where T : class, IGatewayService;
   }
}
