namespace BelbeZa.MotionBench.Connections.Gateways.AmCoreGateway.Cnc
{
  /// <summary>
  /// Mode of a CNC export
  /// </summary>
  public enum MetadataMode
  {
    /// <summary>
    /// Talks to the running CNC-Controller
    /// </summary>
    Online
  }
}
