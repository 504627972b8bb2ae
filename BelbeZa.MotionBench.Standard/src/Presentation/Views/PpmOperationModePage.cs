using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using BelbeZa.MotionBench.Devices.Domain;
using BelbeZa.MotionBench.Standard.Domain;
using BelbeZa.MotionBench.Standard.Presentation.Controls.PropertyGrid;

namespace BelbeZa.MotionBench.Standard.Presentation.Views
{
    /// <summary>
    /// Profile position mode: its settings (PpmData) in the grid, the position signals plotted,
    /// the status word and the estimated position in the status list.
    /// </summary>
    public class PpmOperationModePage : OperationModePage
    {
        private readonly PpmData ppmData = new PpmData();
        private OperationModeStatusDisplay operationModeStatusDisplay;

        protected override string OperarionModeName
        {
            get { return "ProfilePosition"; }
        }

        protected override void OnLoad(BackgroundWorker worker, DoWorkEventArgs e)
        {
            base.OnLoad(worker, e);

            this.Invoke((MethodInvoker)delegate
            {
                this.operationModeStatusDisplay = new OperationModeStatusDisplay(this.Device, this.MeasurementService);
                this.SetStatusPanel(this.operationModeStatusDisplay);
                this.operationModeStatusDisplay.AddMonitorParameter(new DeviceParameter(new Parameter("CIA__biStatusWord"), this.Device));
                this.operationModeStatusDisplay.AddMonitorParameter(new DeviceParameter(new Parameter("PEST_s32Position_Estim"), this.Device));
                this.operationModeStatusDisplay.ResizeListViewColumns();
            });
        }

        protected override void OnInitPlot()
        {
            foreach (Parameter parameter in this.ppmData.PlotParameterList)
            {
                this.ParameterPlotControl.AddPlot(new DeviceParameter(parameter, this.Device));
            }
        }

        protected override void OnInitPropertyGrid(DynamicPropertyCollection dynamicPropertyCollection)
        {
            this.ppmData.Initialise(this.Device);

            dynamicPropertyCollection.AddRange(this.ppmData.ProfilePositionModeParameters
                .Select(x => new DeviceParameterDescriptor(this.Device, x, x.Category)).ToArray());
        }
    }
}
