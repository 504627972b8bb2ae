namespace BelbeZa.MotionBench.Connections.Gateways.AMCoreGateway.Contract
{
    using System.Runtime.Serialization;

    [DataContract]
    public class GatewayData
    {
        [DataMember]
        public string Name { get; set; }
    }
}
