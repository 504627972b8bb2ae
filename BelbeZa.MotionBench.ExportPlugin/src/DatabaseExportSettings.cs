namespace BelbeZa.MotionBench.ExportPlugin
{
    using Devices.Domain;

    /// <summary>
    /// The database export settings.
    /// </summary>
    public class DatabaseExportSettings
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DatabaseExportSettings"/> class.
        /// </summary>
        /// <param name="device">
        /// The device.
        /// </param>
        /// <param name="deviceName">
        /// The device name.
        /// </param>
        /// <param name="fileName">
        /// The file name.
        /// </param>
        public DatabaseExportSettings(Device device, string deviceName, string fileName)
        {
            // Arguments are stored as given. Null is not rejected here.
            this.Device = device;
            this.DeviceName = deviceName;
            this.FileName = fileName;
        }

        /// <summary>
        /// Gets the device.
        /// </summary>
        public Device Device { get; }

        /// <summary>
        /// Gets the device name.
        /// </summary>
        public string DeviceName { get; }

        /// <summary>
        /// Gets the file name.
        /// </summary>
        public string FileName { get; }
    }
}
