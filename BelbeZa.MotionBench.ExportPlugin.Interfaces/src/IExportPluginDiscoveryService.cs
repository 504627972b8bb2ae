using System.Collections.Generic;

namespace BelbeZa.MotionBench.ExportPlugin.Interfaces
{
  /// <summary>
  /// Discovery service providing console export plugins.
  /// </summary>
  public interface IExportPluginDiscoveryService 
  {
    /// <summary>
    /// Get export plugins available in the MEF catalog.
    /// </summary>
    IEnumerable<IExportPlugin> GetExportPlugins();
  }
}
