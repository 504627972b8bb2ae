namespace BelbeZa.MotionBench.Connections.Gateways.Interfaces
{
    /// <summary>
    /// Marks a service that a gateway plugin offers for one gateway (download, access control,
    /// write access, renew); callers ask for the one they need by its interface.
    /// </summary>
    public interface IGatewayService
    {
    }
}
