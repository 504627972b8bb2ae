using System;
using System.Net;
using System.Net.NetworkInformation;

namespace BelbeZa.MotionBench.Connections.Gateways.Interfaces
{
    /// <summary>
    /// This struct is to encapsulate plugin specific data in order to make the connection with a device.
    /// </summary>    
    public struct DeviceEndPoint
    {
        /// <summary>
        /// Equality and hashing use only this address; the context never takes part, so two
        /// endpoints with different contexts compare equal.
        /// </summary>
        private readonly IPAddress address;
        private readonly object context;

        /// <summary>
        /// Creates a new instance of <see cref="DeviceEndPoint"/> using the specified IP address and context.
        /// </summary>
        /// <param name="address">An instance of <see cref="IPAddress"/>.</param>
        /// <param name="context">An instance of <see cref="Object"/>.</param>
        /// <returns>An instance of <see cref="DeviceEndPoint"/></returns>
        public DeviceEndPoint(IPAddress address, object context)
        {
            this.address = address;
            this.context = context;
        }

        /// <summary>
        /// Gets the IP address.
        /// </summary>
        /// <value>An instance of <see cref="IPAddress"/>.</value>
        public IPAddress IPAddress 
        {
            get { return address;  }
        }

        /// <summary>
        /// Gets the context.
        /// </summary>
        /// <value>An instance of <see cref="Object"/>.</value>
        public object Context 
        {
            get { return context;  }
        }                

        /// <summary>
        /// Boxing a struct never yields null, so the null branch is never taken and this always
        /// reduces to Equals.
        /// </summary>
        public static bool operator ==(DeviceEndPoint left, DeviceEndPoint right)
        {
            if (((object)left) == null)
            {
                return (((object)right) == null);
            }

            return left.Equals(right);
        }

        public static bool operator !=(DeviceEndPoint left, DeviceEndPoint right)
        {
            return !(left == right); // Call operator==
        }

        /// <summary>
        /// A default instance has a null address, so calling this on it throws
        /// NullReferenceException.
        /// </summary>
        public bool Equals(DeviceEndPoint other)
        {       
            return (IPAddress.Equals(other.IPAddress));
        }

        public override bool Equals(object obj)
        {      
            if (!(obj is DeviceEndPoint)) 
            {          
                return false;     
            }

            var temp = (DeviceEndPoint)obj;      
            return Equals(temp);
        }

        public override int GetHashCode()
        {
            // Kept in step with Equals: equal addresses give equal hash codes whatever the
            // context.
            return IPAddress.GetHashCode();
        }
    }
}
