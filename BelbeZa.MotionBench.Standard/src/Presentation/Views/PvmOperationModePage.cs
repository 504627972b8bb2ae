using System.ComponentModel;
using System.Windows.Forms;
using BelbeZa.MotionBench.Devices.Domain;
using BelbeZa.MotionBench.Standard.Presentation.Controls.PropertyGrid;

namespace BelbeZa.MotionBench.Standard.Presentation.Views
{
    /// <summary>
    /// Profile velocity mode: its velocity command and profile limits in the grid, commanded and
    /// estimated velocity plotted, the status word and the estimated velocity in the status list.
    /// </summary>
    public class PvmOperationModePage : OperationModePage
    {
        private OperationModeStatusDisplay operationModeStatusDisplay;

        protected override string OperarionModeName
        {
            get { return "ProfileVelocity"; }
        }

        protected override void OnLoad(BackgroundWorker worker, DoWorkEventArgs e)
        {
            base.OnLoad(worker, e);

            this.Invoke((MethodInvoker)delegate
            {
                this.operationModeStatusDisplay = new OperationModeStatusDisplay(this.Device, this.MeasurementService);
                this.SetStatusPanel(this.operationModeStatusDisplay);
                this.operationModeStatusDisplay.AddMonitorParameter(new DeviceParameter(new Parameter("CIA__biStatusWord"), this.Device));
                this.operationModeStatusDisplay.AddMonitorParameter(new DeviceParameter(new Parameter("PEST_s32Velocity_Estim"), this.Device));
                this.operationModeStatusDisplay.ResizeListViewColumns();
            });
        }

        protected override void OnInitPlot()
        {
            this.ParameterPlotControl.AddPlot(new DeviceParameter(new Parameter("NC_s32Velocity_Cmd"), this.Device));
            this.ParameterPlotControl.AddPlot(new DeviceParameter(new Parameter("PEST_s32Velocity_Estim"), this.Device));
        }

        protected override void OnInitPropertyGrid(DynamicPropertyCollection dynamicPropertyCollection)
        {
            foreach (var name in new[] { "NC_s32Velocity_Cmd", "CIAPC__u32MaxProfileVelocity", "CIAPC__u32MaxAcceleration", "CIAPC__u32MaxDeceleration" })
            {
                dynamicPropertyCollection.Add(new DeviceParameterDescriptor(this.Device, name, "Settings"));
            }
        }
    }
}
