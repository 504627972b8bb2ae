namespace BelbeZa.MotionBench.Connections.Gateways.AmCoreGateway.Cnc
{
  /// <summary>
  /// Access to the CNC connection, exported by <see cref="CncAccess"/>
  /// </summary>
  public interface ICncAccess
  {
    /// <summary>
    /// If connected return the connection interface, null otherwise
    /// </summary>
    ICnc Connect { get; }

    /// <summary>
    /// Dsa (currently only for CNC mode)
    /// </summary>
    ICncBase Dsa { get; }

    /// <summary>
    /// Is the connection to the core available
    /// </summary>
    /// <returns>true if yes, false otherwise</returns>
    bool IsConnected();
  }
}
