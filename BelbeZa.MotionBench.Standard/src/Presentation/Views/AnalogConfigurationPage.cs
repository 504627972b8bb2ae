using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using BelbeZa.MotionBench.Devices.Domain;
using BelbeZa.MotionBench.Standard.Presentation.Controls.PropertyGrid;
using BelbeZa.MotionBench.Standard.Properties;

namespace BelbeZa.MotionBench.Standard.Presentation.Views
{
    /// <summary>
    /// The analog I/O of the drive in a property grid: the analog input's signal type, inversion
    /// and filter, and the parameter the analog output puts out with its scaling. A value changed
    /// in the grid is written to the drive; editing needs write access.
    /// </summary>
    public class AnalogConfigurationPage : Page
    {
        private readonly DynamicPropertyCollection properties = new DynamicPropertyCollection();
        private System.Windows.Forms.PropertyGrid propertyGrid;

        public AnalogConfigurationPage()
        {
            this.propertyGrid = new System.Windows.Forms.PropertyGrid
            {
                Dock = DockStyle.Fill,
                Name = "propertyGrid",
                PropertySort = PropertySort.Categorized,
                ToolbarVisible = false,
            };
            this.Controls.Add(this.propertyGrid);
            this.Name = "AnalogConfigurationPage";
            this.Size = new Size(783, 650);
        }

        protected override void OnLoad(BackgroundWorker worker, DoWorkEventArgs e)
        {
            base.OnLoad(worker, e);

            this.Add("HWAIO__en16AnalogIn_SignalType", Resources.LabelAnalogInputSettings, Resources.LabelSignalType);
            this.Add("HWAIO__boAnalogIn_Invert", Resources.LabelAnalogInputSettings, Resources.LabelInvertSignal);
            this.Add("HWAIO__u16AnalogIn_FilterTime", Resources.LabelAnalogInputSettings, Resources.FilterLabel);
            this.Add("HWAIO__u16AnalogOut_Idn", Resources.LabelAnalogOutput, "Parameter (IDN)");
            this.Add("HWAIO__s32AnalogOut_Scaling", Resources.LabelAnalogOutput, Resources.ScalingLabel);
        }

        protected override void OnActivated(object sender, EventArgs e)
        {
            base.OnActivated(sender, e);
            this.propertyGrid.SelectedObject = this.properties;
            this.propertyGrid.Enabled = this.Drive != null && this.Drive.WriteAccess != DriveWriteAccess.None;
        }

        private void Add(string name, string category, string label)
        {
            if (this.Device.ParameterExists(name))
            {
                var descriptor = new DeviceParameterDescriptor(this.Device, name, category);
                var units = descriptor.Parameter.Units;
                descriptor.Attributes.Add(new DisplayNameAttribute(string.IsNullOrEmpty(units) ? label : string.Format("{0} [{1}]", label, units)), true);
                this.properties.Add(descriptor);
            }
        }
    }
}
