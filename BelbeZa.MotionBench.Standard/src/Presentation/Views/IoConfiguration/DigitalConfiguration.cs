using System.Windows.Forms;
using BelbeZa.MotionBench.Devices.Applications.Services;
using BelbeZa.MotionBench.Devices.Domain;
using BelbeZa.MotionBench.Standard.Domain;

namespace BelbeZa.MotionBench.Standard.Presentation.Views.IoConfiguration
{
    /// <summary>
    /// The base of the digital input and output configuration panels of the I/O page: the page
    /// hands them the configuration service, loads them with the measurement service when it shows
    /// them, enables them by the write access and saves them.
    /// </summary>
    public class DigitalConfiguration : UserControl
    {
        protected IMeasurementService measurementService;

        public IDigitalIOConfigService DigitalIOConfigService { get; set; }

        public virtual void OnLoad(IMeasurementService measurementService)
        {
            this.measurementService = measurementService;
        }

        public virtual void UpdateControls(DriveWriteAccess driveWriteAccess)
        {
        }

        public virtual void SaveParameters()
        {
        }
    }
}
