namespace BelbeZa.MotionBench.Connections.Gateways.AmCoreGateway.Cnc
{
  using System;
  using System.ComponentModel.Composition;
  using System.Linq;
  using Slf;

  /// <summary>
  /// Wraps the CNCC dll with a simple interfaces
  /// </summary>
  [Export(typeof(ICncAccess))]
  public class CncAccess : ICncAccess
  {
    /// <summary>
    /// Every exported ICnc is collected, and one is chosen at run time by its Mode metadata.
    /// </summary>
    [ImportMany]
    private Lazy<ICnc, IModeMetadata>[] CncData { get; set; }

    [ImportMany]
    private Lazy<ICncBase, IModeMetadata>[] DsaData { get; set; }

    /// <summary>
    /// If connected return the connection interface, null otherwise 
    /// </summary>
    public ICnc Connect
    {
      get
      {
        MetadataMode mode = MetadataMode.Online;

        // Returns null when no part exports the Online mode, and with several exports the first
        // one found wins.
        return (from x in CncData
                where x.Metadata.Mode.Equals(mode)
                select x.Value).FirstOrDefault();
      }
    }

    /// <summary>
    /// Dsa (currently only for CNC mode)
    /// </summary>
    public ICncBase Dsa
    {
      get
      {
        MetadataMode mode = MetadataMode.Online;

        // Same selection as Connect: the first Online export, or null when there is none.
        return (from x in DsaData
                where x.Metadata.Mode.Equals(mode)
                select x.Value).FirstOrDefault();
      }
    }

    /// <summary>
    /// Is the connection to the core available
    /// </summary>
    /// <returns>true if yes, false otherwise</returns>
    public bool IsConnected()
    {
      ILogger logger = LoggerService.GetLogger();
      logger.Debug("AmCoreService: check IsConnected ");

      // The null checks come first so that IsRunning is only read from an export that exists;
      // IsRunning queries the controller on every call.
      var retVal = Connect != null && Dsa != null && Connect.IsRunning;
      logger.Debug("AmCoreService: IsConnected " + retVal.ToString());
      return retVal;
    }
  }
}
