namespace BelbeZa.MotionBench.Connections.Gateways.Interfaces
{
    /// <summary>
    /// This struct is to encapsulate the information necessary for downloading a file.
    /// </summary>    
    public struct DownloadUnit
    {
        private readonly DeviceEndPoint deviceEndPoint;
        private readonly string fileName;

        /// <summary>
        /// Creates a new instance of <see cref="DownloadUnit"/> using the specified device endpoint and filename.
        /// </summary>
        /// <param name="deviceEndPoint">An instance of <see cref="DeviceEndPoint"/>.</param>
        /// <param name="fileName">the name of the file to be downloaded.</param>
        /// <returns>An instance of <see cref="DownloadUnit"/></returns>
        public DownloadUnit(DeviceEndPoint deviceEndPoint, string fileName)
        {
            this.deviceEndPoint = deviceEndPoint;
            this.fileName = fileName;            
        }

        /// <summary>
        /// Gets the device endpoint;
        /// </summary>
        /// <value>An instance of <see cref="DeviceEndPoint"/>.</value>
        public DeviceEndPoint DeviceEndPoint 
        {
            get 
            {
                return deviceEndPoint;
            }
        }

        /// <summary>
        /// Gets the name of the file to be downloaded;
        /// </summary>
        /// <value>An instance of <see cref="String"/>.</value>
        public string FileName
        {
            get
            {
                return fileName;
            }
        }
        public static bool operator ==(DownloadUnit left, DownloadUnit right)
        {
            if (((object)left) == null)
            {
                return (((object)right) == null);
            }

            return left.Equals(right);
        }

        public static bool operator !=(DownloadUnit left, DownloadUnit right)
        {
            return !(left == right); // Call operator==
        }

        /// <summary>
        /// Equal only when the file names match exactly (ordinal, case-sensitive) and the endpoints
        /// share an address.
        /// </summary>
        public bool Equals(DownloadUnit other)
        {
            // A default instance has a null file name, so this throws NullReferenceException on
            // it.
            if (FileName.Equals(other.FileName))
            {
                return this.DeviceEndPoint.Equals(other.DeviceEndPoint);               
            }

            return false;
        }

        public override bool Equals(object obj)
        {
            if (!(obj is DownloadUnit))
            {
                return false;
            }

            var temp = (DownloadUnit)obj;
            return Equals(temp);
        }

        public override int GetHashCode()
        {
            // The sum may overflow; that is fine because unchecked int arithmetic wraps and the
            // result stays consistent with Equals.
            return FileName.GetHashCode() + this.DeviceEndPoint.GetHashCode();
        }                
    }
}
