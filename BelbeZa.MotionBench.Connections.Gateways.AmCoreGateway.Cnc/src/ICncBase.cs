namespace BelbeZa.MotionBench.Connections.Gateways.AmCoreGateway.Cnc
{
  /// <summary>
  /// The Dsa part of the CNC access; no members are called on it
  /// </summary>
  public interface ICncBase
  {
  }
}
