using BelbeZa.MotionBench.Infrastructure;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;

namespace BelbeZa.MotionBench.ExportPlugin.Interfaces
{
  /// <summary>
  /// Metadata implementation containing all possible FieldBusTypes of a import/export plugins.
  /// </summary>
  [MetadataAttribute]
  [AttributeUsage(AttributeTargets.Class | AttributeTargets.Property,
  AllowMultiple = false)]
  public class FieldBusAttribute : ExportAttribute, IExportPluginMetadata
  {
    /// <summary>
    /// Create new FieldBusAttribute containing the supported FieldBusTypes of the import/export plugin.
    /// </summary>
    /// <param name="fieldBusTypes">List of supported field bus types used by the MEF discovery.</param>
    public FieldBusAttribute(params FieldBusType[] fieldBusTypes)
      : base(typeof(IExportPlugin))
    {
      // Passing null explicitly as the params array would otherwise leave FieldBusTypes null for
      // MEF metadata consumers.
      FieldBusTypes = fieldBusTypes ?? Enumerable.Empty<FieldBusType>();
    }

    /// <summary>
    /// Available field bus types.
    /// </summary>
    public IEnumerable<FieldBusType> FieldBusTypes
    {
      get;
      // Private setter keeps the metadata fixed once the attribute is constructed.
      private set;
    }
  }
}
