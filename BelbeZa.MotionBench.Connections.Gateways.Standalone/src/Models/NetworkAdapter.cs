using System;
using System.Globalization;
using System.Net.NetworkInformation;

namespace BelbeZa.MotionBench.Connections.Gateways.Standalone.Models
{
    public class NetworkAdapter
    {
        public NetworkAdapter(int id, string name, PhysicalAddress physicalAddress)
        {
            Id = id;
            Name = name;
            PhysicalAddress = physicalAddress;
        }
        public int Id
        {
            get;
            private set;
        }
        public string Name
        {
            get;
            private set;
        }
        public PhysicalAddress PhysicalAddress
        {
            get;
            private set;
        }
        /// <summary>
        /// Adapters are equal only by physical address; Id and Name are ignored. A null
        /// PhysicalAddress equals only another null one; GetHashCode throws on it.
        /// </summary>
        public override bool Equals(object obj)
        {
            var other = obj as NetworkAdapter;
            return other != null && object.Equals(PhysicalAddress, other.PhysicalAddress);
        }
        public override int GetHashCode()
        {
            return PhysicalAddress.GetHashCode();
        }
        public override string ToString()
        {
            return string.Format(CultureInfo.CurrentCulture, "{0}", Name);
        }
        /// <summary>
        /// Placeholder with a null PhysicalAddress, so calling Equals or GetHashCode on it throws.
        /// </summary>
        public static readonly NetworkAdapter Empty = new NetworkAdapter(0, null, null);
    }
}
