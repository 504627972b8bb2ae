using BelbeZa.MotionBench.Infrastructure;
using System.Collections.Generic;
using System.Windows.Forms;

namespace BelbeZa.MotionBench.ExportPlugin.Interfaces
{
  /// <summary>
  /// Common interface of export plugins for MotionBench.
  /// </summary>
  public interface IExportPlugin
  {
    /// <summary>
    /// Display name
    /// </summary>
    /// <value>Display name of the plugin.</value>
    string Name { get; }

    /// <summary>
    /// File extension for the export plugin.
    /// The underlying file dialog will use the file extension in order to provide
    /// a file list accounting only for the supported file types.
    /// Please without *. file extension: xml
    /// </summary>
    /// <value>File extension supported by the exporter.</value>
    string FileExtension { get; }

    /// <summary>
    /// Setup external export plugin settings.
    /// </summary>
    /// <param name="owner">Owner window for the exporter dialog.</param>
    /// <returns>Return false, if the export cannot serve or the user aborts the process.</returns>
    bool PrepareExport(Control owner);

    /// <summary>
    /// Facility for storing parameters into a file.
    /// </summary>
    /// <param name="owner">Owner window for the exporter dialog.</param>
    /// <param name="items">Parameters collection required to be exported into a file.</param>
    /// <param name="fileName">The desired file name where the parameters should be saved.</param>
    /// <param name="showWarningMsg">When true MEssageBox is shown including warning messages.</param>
    /// <returns>Returns false, if the export should be aborted.</returns>
    bool ExportFile(Control owner, List<ParameterConfiguration> items, string fileName, 
                    bool showWarningMsg = true);

    /// <summary>
    /// Imports parameters from a file.
    /// </summary>
    /// <param name="owner">Owner window for the exporter dialog.</param>
    /// <param name="fileName">Name of the file containing the imported parameters.</param>
    /// <returns>-1 when an error was encountered or the number of loaded parameters otherwise.</returns>
    int ImportFromFile(Control owner, string fileName);

    /// <summary>
    /// Facility for writing into device a collection of parameters.
    /// </summary>
    /// <param name="parameters">Collection holding the values to be written in device</param>
    bool WriteParameters(List<ParameterConfiguration> parameters);
  }

  /// <summary>
  /// Metadata holding available field bus types.
  /// </summary>
  public interface IExportPluginMetadata
  {
    /// <summary>
    /// Available field bus types.
    /// </summary>
    IEnumerable<FieldBusType> FieldBusTypes { get; }
  }
}
