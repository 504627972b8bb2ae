using System;
using System.Net.NetworkInformation;

namespace BelbeZa.MotionBench.Connections.Gateways.Interfaces
{
    public class GatewayInformation
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="GatewayInformation"/> class.
        /// </summary>
        /// <param name="gateway">The gateway.</param>
        /// <exception cref="System.ArgumentNullException"/>
        public GatewayInformation(GatewayInformation gateway)
        {
            if (gateway == null)
            {
                throw new ArgumentNullException("gateway");
            }

            Name = gateway.Name;
            PhysicalAddress = gateway.PhysicalAddress;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="GatewayInformation"/> class.
        /// </summary>
        /// <param name="name">The gateway name.</param>
        public GatewayInformation(string name)
            : this(name, PhysicalAddress.None)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="GatewayInformation"/> class.
        /// </summary>
        /// <param name="name">The gateway name.</param>
        /// <param name="physicalAddress">The physical address.</param>
        public GatewayInformation(string name, PhysicalAddress physicalAddress)
        {
            Name = name;
            PhysicalAddress = physicalAddress;
        }

        /// <summary>
        /// Gets the gateway name.
        /// </summary>
        /// <value>
        /// Returns the name of the gateway.
        /// </value>
        public string Name
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the physical address.
        /// </summary>
        /// <value>
        /// Returns the physical address.
        /// </value>
        public PhysicalAddress PhysicalAddress
        {
            get;
            private set;
        }

        /// <summary>
        /// Determines whether the specified <see cref="GatewayInformation"/> is equal to
        /// the current <see cref="GatewayInformation"/>.
        /// </summary>
        /// <param name="other">The <see cref="GatewayInformation"/> to compare with the
        /// current <see cref="GatewayInformation"/>.</param>
        /// <returns><c>true</c> if the specified <see cref="GatewayInformation"/> is equal
        /// to the current <see cref="GatewayInformation"/>; otherwise, <c>false</c>.
        /// </returns>
        public bool Equals(GatewayInformation other)
        {
            if (other == null)
            {
                return false;
            }

            // A null Name throws NullReferenceException, which is possible through the
            // constructors that accept any string.
            return Name.Equals(other.Name) && PhysicalAddress.Equals(other.PhysicalAddress);
        }

        /// <summary>
        /// Determines whether the specified <see cref="System.Object"/> is equal to the current 
        /// <see cref="System.Object"/>.
        /// </summary>
        /// <param name="obj">The object to compare with the current <see cref="System.Object"/>.</param>
        /// <returns><c>true</c> if the specified <see cref="System.Object"/> is equal to the current 
        /// <see cref="System.Object"/>; otherwise, <c>false</c>.</returns>
        public override bool Equals(object obj)
        {
            GatewayInformation info = obj as GatewayInformation;
            if (info == null)
            {
                return false;
            }

            return Equals(info);
        }

        /// <summary>
        /// Returns a hash code for this instance.
        /// </summary>
        /// <returns>A hash code for this instance, suitable for use in hashing algorithms and data structures like 
        /// a hash table.</returns>
        public override int GetHashCode()
        {
            // Hashes the name joined with the address text. Equal instances therefore always hash
            // alike, and collisions between different name and address splits are allowed.
            return (Name + PhysicalAddress.ToString()).GetHashCode();
        }

        /// <summary>
        /// Returns a <see cref="System.String" /> that represents this instance.
        /// </summary>
        /// <returns>
        /// A <see cref="System.String" /> that represents this instance.
        /// </returns>
        public override string ToString()
        {
            // Only the name is shown, so two gateways with different physical addresses print the
            // same.
            return Name;
        }
    }
}
