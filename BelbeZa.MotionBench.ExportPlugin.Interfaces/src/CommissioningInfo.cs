/*
 * Data contracts for a configuration tree, a system holding devices that each hold parameters,
 * serialized under one shared namespace so every level exchanges the same shape.
 */
using BelbeZa.MotionBench.Infrastructure;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace BelbeZa.MotionBench.ExportPlugin.Interfaces
{
  /// <summary>
  /// Value is typed object, so this known type lets long arrays round-trip through it.
  /// </summary>
  [DataContract(Name = "Parameter", Namespace = "http://schemas.belbeza.com/motionbench/2018/12")]
  [KnownType(typeof(long[]))]
  public class ParameterConfiguration
  {
    /// <summary>
    /// The serialized element is "Name" even though the property is DisplayName.
    /// </summary>
    [DataMember(Name = "Name")]
    public string DisplayName { get; set; }

    [DataMember]
    public ProfileId Identifier { get; set; }

    [DataMember]
    public int Size { get; set; }

    [DataMember]
    public object Value { get; set; }
  }

  [DataContract(Name = "Device", Namespace = "http://schemas.belbeza.com/motionbench/2018/12")]
  public class DeviceConfiguration
  {
    public DeviceConfiguration()
    {
      // DataContractSerializer skips constructors, so a deserialized device missing this list gets
      // null.
      ParameterList = new List<ParameterConfiguration>();
    }

    [DataMember]
    public string Name { get; set; }

    [DataMember]
    public List<ParameterConfiguration> ParameterList { get; set; }
  }

  [DataContract(Name = "System", Namespace = "http://schemas.belbeza.com/motionbench/2018/12")]
  public class SystemConfiguration
  {
    public SystemConfiguration()
    {
      DeviceList = new List<DeviceConfiguration>();
    }

    [DataMember]
    public List<DeviceConfiguration> DeviceList { get; set; }
  }
}
