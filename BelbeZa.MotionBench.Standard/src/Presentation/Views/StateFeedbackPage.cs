using System;
using System.Linq;
using System.Windows.Forms;
using BelbeZa.MotionBench.Standard.Presentation.Controls.PropertyGrid;
using BelbeZa.MotionBench.Standard.Properties;

namespace BelbeZa.MotionBench.Standard.Presentation.Views
{
    /// <summary>
    /// The state feedback configuration: the motor encoder, the external encoder and the gear
    /// ratio of the position feedback, as drive parameters in a property grid that writes them.
    /// Parameters the drive lacks are left out.
    /// </summary>
    public class StateFeedbackPage : Page
    {
        private static readonly string[] MotorEncoderParameters =
        {
            "HWENC__en16EncoderType_Ch1", "HWENC__en16EncoderType_Ch2", "MCPOS_en16Source_Motor", "MCPOS_biMotorEncoder_ControlWord",
            "MCPOS_biPositionFeedback1Type", "MCPOS_u32EncoderRevsPerMechRev_Motor", "MCPOS_u32EncoderLinearResolution_Motor",
        };

        private static readonly string[] ExternalEncoderParameters =
        {
            "PEST_en16Source_External", "PEST_biExternalEncoder_ControlWord",
        };

        private static readonly string[] GearRatioParameters =
        {
            "PEST__u32GearRatio_InputRevolutions", "PEST__u32GearRatio_OutputRevolutions", "PEST__s32GearRatio_FeedConstant",
        };

        private readonly PropertyGrid propertyGrid;
        private DynamicPropertyCollection properties;

        public StateFeedbackPage()
        {
            this.propertyGrid = new PropertyGrid { Dock = DockStyle.Fill, ToolbarVisible = false };
            this.Controls.Add(this.propertyGrid);
        }

        protected override void OnLoad(System.ComponentModel.BackgroundWorker worker, System.ComponentModel.DoWorkEventArgs e)
        {
            base.OnLoad(worker, e);

            // The descriptors read the drive as they are made.
            this.properties = new DynamicPropertyCollection();
            this.Add(MotorEncoderParameters, Resources.MotorEncoderLabel);
            this.Add(ExternalEncoderParameters, Resources.ExternalEncoderLabel);
            this.Add(GearRatioParameters, Resources.GearRatioSettings);
        }

        protected override void OnActivated(object sender, EventArgs e)
        {
            base.OnActivated(sender, e);
            this.propertyGrid.SelectedObject = this.properties;
        }

        private void Add(string[] names, string category)
        {
            this.properties.AddRange(names.Where(x => this.Device.ParameterExists(x)).Select(x => new DeviceParameterDescriptor(this.Device, x, category)).ToArray());
        }
    }
}
