using System;
using System.Windows.Forms;
using BelbeZa.MotionBench.Devices.Domain;
using BelbeZa.MotionBench.Standard.Presentation.Controls;

namespace BelbeZa.MotionBench.Standard.Presentation.Views
{
    /// <summary>
    /// Plots the drive's estimated position, Q current and velocity over time.
    /// </summary>
    public class ChartsPage : Page
    {
        private readonly ParameterPlotControl parameterPlotControl;
        private ParameterPlot parameterPlot;

        public ChartsPage()
        {
            this.parameterPlotControl = new ParameterPlotControl { Dock = DockStyle.Fill };
            this.Controls.Add(this.parameterPlotControl);
        }

        protected override void OnActivated(object sender, EventArgs e)
        {
            base.OnActivated(sender, e);

            // Each trace registers its measurement as it is added.
            this.parameterPlot = new ParameterPlot(this.Device, this.MeasurementService);
            this.parameterPlotControl.InitPlot(this.parameterPlot);
            this.parameterPlotControl.AddPlot(new DeviceParameter(new Parameter("PEST_s32Position_Estim"), this.Device));
            this.parameterPlotControl.AddPlot(new DeviceParameter(new Parameter("CMNT_as32Idq_Estim", 1), this.Device));
            this.parameterPlotControl.AddPlot(new DeviceParameter(new Parameter("PEST_s32Velocity_Estim"), this.Device));
            this.MeasurementService.Start();
        }

        /// <summary>
        /// The plot has no way to deregister its measurements, so all are dropped.
        /// </summary>
        protected override void OnClosing(object sender, EventArgs e)
        {
            base.OnClosing(sender, e);

            if (this.parameterPlot != null)
            {
                this.MeasurementService.Reset();
            }
        }
    }
}
