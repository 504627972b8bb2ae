using System.Collections.Generic;
using System.ComponentModel.Composition;

namespace BelbeZa.MotionBench.Connections.Gateways.Interfaces
{
    /// <summary>
    /// InheritedExport makes MEF export every implementing class as IGatewayPlugin without its own
    /// attribute.
    /// </summary>
    [InheritedExport]
    public interface IGatewayPlugin
    {
        /// <summary>
        /// Gets the name of this communication plugin.
        /// </summary>        
        string Name { get; }
        
        /// <summary>
        /// Gets device addresses that the gateways can connect to.
        /// </summary>
        /// <returns>A enumeration of DeviceEndPoints.</returns>
        IEnumerable<DeviceEndPoint> GetGatewayEndpoints(string gatewayName);

        /// <summary>
        /// Gets the name of the gateways.
        /// </summary>
        /// <returns>A enumeration of gateway names.</returns>
        IEnumerable<GatewayInformation> GetGateways();

        /// <summary>
        /// Gets any <see cref="IGatewayService"/> serving the given gateway if such is available.
        /// </summary>
        /// <param name="gatewayName">The name of the gateway to search matching gateway services for.</param>
        /// <returns>A enumeration of <see cref="IGatewayService"/> instances.</returns>
        IEnumerable<IGatewayService> GetGatewayServices(string gatewayName);        
    }
}
