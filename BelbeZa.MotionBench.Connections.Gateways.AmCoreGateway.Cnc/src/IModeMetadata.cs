namespace BelbeZa.MotionBench.Connections.Gateways.AmCoreGateway.Cnc
{
  /// <summary>
  /// MEF metadata view of the "Mode" export metadata
  /// </summary>
  public interface IModeMetadata
  {
    /// <summary>
    /// The mode the export serves
    /// </summary>
    MetadataMode Mode { get; }
  }
}
