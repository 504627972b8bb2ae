namespace BelbeZa.MotionBench.Connections.Gateways.AMCoreGateway.Contract
{
    using System.Net;
    using System.Runtime.Serialization;

    /// <summary>
    /// A device behind a gateway: its address and the gateway's own context for it (the logical
    /// device id that <see cref="IAmCoreService.RequestExternalMaster"/> takes).
    /// </summary>
    [DataContract]
    public class DeviceEndPointData
    {
        public IPAddress IPAddress { get; set; }

        [DataMember]
        public object Context { get; set; }

        /// <summary>
        /// The address goes over the wire as text.
        /// </summary>
        [DataMember(Name = "IPAddress")]
        private string Address
        {
            get { return this.IPAddress == null ? null : this.IPAddress.ToString(); }
            set { this.IPAddress = value == null ? null : IPAddress.Parse(value); }
        }
    }
}
