namespace BelbeZa.MotionBench.Connections.Gateways.Interfaces
{
    /// <summary>
    /// This interface is for renewing gateway
    /// </summary>
    public interface IGatewayRenewService : IGatewayService
    {
        /// <summary>
        /// Returns true when the gateway was renewed, and false otherwise.
        /// </summary>
        bool Renew();
    }
}
