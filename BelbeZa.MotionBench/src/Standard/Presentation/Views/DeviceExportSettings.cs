using BelbeZa.MotionBench.Devices.Domain;

namespace BelbeZa.MotionBench.Standard.Presentation.Views
{
    /// <summary>
    /// One device's row of the export-all dialog: whether it is exported and the name its
    /// configuration gets in the file. The shell keeps them so the dialog opens with them again.
    /// </summary>
    public class DeviceExportSettings
    {
        public DeviceExportSettings(Device device, bool export, string deviceName)
        {
            this.Device = device;
            this.Export = export;
            this.DeviceName = deviceName;
        }

        public Device Device { get; private set; }

        public bool Export { get; private set; }

        public string DeviceName { get; private set; }
    }
}
