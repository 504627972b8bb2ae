namespace BelbeZa.MotionBench.Connections.Gateways.AMCoreGateway.Contract
{
    using System.Runtime.Serialization;

    /// <summary>
    /// The control a caller has over the gateway's devices.
    /// </summary>
    [DataContract]
    public enum AmCoreAccessControl
    {
        [EnumMember]
        ReadOnly,

        [EnumMember]
        ReadAndWrite,
    }
}
