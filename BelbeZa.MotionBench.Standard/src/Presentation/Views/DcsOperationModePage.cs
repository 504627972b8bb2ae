/*
 * Page for the drive controlled stroking operation mode, with a fixed command name. It shows four
 * status parameters in an OperationModeStatusDisplay and takes its plot and property grid
 * parameters from DcsData. It adds a trigger input entry when DCSM is supported. OnLoad builds the
 * status list and display on the UI thread, and OnActivated registers the same parameters with the
 * measurement service. OnClosing stops the service and deregisters them. statusParameter is filled
 * only in OnLoad, so the loops in the later handlers do nothing if it has not run.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

using BelbeZa.MotionBench.Standard.Domain;
using BelbeZa.MotionBench.Standard.Presentation.Controls.PropertyGrid;
using BelbeZa.MotionBench.Standard.Properties;
using BelbeZa.MotionBench.Devices.Domain;
using BelbeZa.MotionBench.Infrastructure;
using System.Drawing.Design;
using System.Collections.Generic;
using System.Linq;

namespace BelbeZa.MotionBench.Standard.Presentation.Views
{
    public partial class DcsOperationModePage : OperationModePage
    {
        // ----------------------------------------------------------------------------------------
        // Fields
        // ----------------------------------------------------------------------------------------

        OperationModeStatusDisplay operationModeStatusDisplay;
        
        /// <summary>
        /// Supplies PlotParameterList and DriveControlledHomingParameters once Initialise has run
        /// in OnInitPropertyGrid.
        /// </summary>
        DcsData dcsData = new DcsData();
        DynamicPropertyCollection propertyGridData = new DynamicPropertyCollection();
        /// <summary>
        /// Order matters: the first entry is the one registered with a callback, both here and
        /// inside the status display.
        /// </summary>
        List<DeviceParameter> statusParameter = new List<DeviceParameter>();

        // ----------------------------------------------------------------------------------------
        // Constructor
        // ----------------------------------------------------------------------------------------

        /// <summary>
        /// Initializes a new instance of the <see cref="DcsOperationModePage" /> class.
        /// </summary>
        public DcsOperationModePage()
        {
            this.InitializeComponent();
        }

        // ----------------------------------------------------------------------------------------
        // Methods
        // ----------------------------------------------------------------------------------------

        private void buttonRun_Click(object sender, EventArgs e)
        {
            operationModeStatusDisplay.Reset();
        }

        protected override string OperarionModeName
        {
            // The same command name is used whatever the device's fieldbus type.
            get { return "DCS__biDCS_ProcCmd"; }
        }

        protected override void OnLoad(BackgroundWorker worker, DoWorkEventArgs e)
        {
            base.OnLoad(worker, e);

            // Each OnLoad call adds one more subscription to the run button.
            buttonRun.Click += new EventHandler(this.buttonRun_Click);

            
            DigitalIOConfigService digitalIOConfigService = new DigitalIOConfigService(this.Device);
            // Unlike the homing page, this entry is added during OnLoad rather than in
            // OnInitPropertyGrid, and only with DCSM support.
            if (digitalIOConfigService.IsDcsmSupported())
            {
                // Add the DigitalInput function to the property grid when changing propertygrid object
                DigitalInputFuntion digitalInputFunction = new DigitalInputFuntion(new DigitalIOConfigService(this.Device), "DCSM_boRunDCS");
                this.PropertyGridData.Add(Resources.DigitalInput,
                                      typeof(string),
                                      digitalInputFunction,
                                      new ReadOnlyAttribute(true),
                                      new DefaultValueAttribute(digitalInputFunction),
                                      new CategoryAttribute(Resources.DigitalInputTrigger),
                                      new EditorAttribute(typeof(DigitalInputSelectionUIEditor), typeof(UITypeEditor)),
                                      new DescriptionAttribute("Digital input to trigger drive controlled stroking"));
            }

            // The status list is filled on the UI thread inside this synchronous Invoke, so it is
            // complete when OnLoad returns.
            this.Invoke((MethodInvoker)delegate
            {
                statusParameter.Add(new DeviceParameter(new Parameter("DCS__u16CurrentState"), Device));
                statusParameter.Add(new DeviceParameter(new Parameter("DCS__u16StrokeCount"), Device));
                statusParameter.Add(new DeviceParameter(new Parameter("DCS__en16EdgeState"), Device));
                statusParameter.Add(new DeviceParameter(new Parameter("PEST_s32Velocity_Estim"), Device));

                this.operationModeStatusDisplay = new OperationModeStatusDisplay(this.Device, this.MeasurementService);
                // Shown first (as on the homing page): adding a row invokes on the display's list.
                this.SetStatusPanel(this.operationModeStatusDisplay);
                // The first parameter, DCS__u16CurrentState, is registered by the display with its
                // update callback; the other three only sample.
                foreach (DeviceParameter param in statusParameter)
                {
                    this.operationModeStatusDisplay.AddMonitorParameter(param);
                }
                
                this.operationModeStatusDisplay.ResizeListViewColumns();

                this.toolTipDisabled.SetToolTip(this.buttonRun, Resources.DCSTooltipMessage);
            });
        }

        protected override void OnActivated(object sender, EventArgs e)
        {
            base.OnActivated(sender, e);

            // Only the first parameter carries OnMeasurement_Updated; the rest are registered for
            // sampling alone, the same pattern AddMonitorParameter follows.
            bool first = true;
            foreach (DeviceParameter param in statusParameter)
            {
                if (first)
                {
                    this.MeasurementService.Register(param, this.Device, OnMeasurement_Updated, SampleRate.Task1);
                    first = false;
                }
                else
                {
                    this.MeasurementService.Register(param, this.Device, SampleRate.Task1);
                }
            }
        }

        protected override void OnClosing(object sender, EventArgs e)
        {
            base.OnClosing(sender, e);

            // The service is stopped before each status parameter is deregistered.
            this.MeasurementService.Stop();
            foreach (DeviceParameter param in statusParameter)
            {
                this.MeasurementService.Deregister(param, this.Device);
            }
        }

        protected override void OnInitPlot()
        {
            foreach (Parameter param in this.dcsData.PlotParameterList)
            {
                // Added without a label, unlike the homing page's position plots.
                this.ParameterPlotControl.AddPlot(new DeviceParameter(param, this.Device));
            }
        }

        protected override void OnInitPropertyGrid(DynamicPropertyCollection dynamicPropertyCollection)
        {
            // Initialise must precede the read of the parameter list below.
            this.dcsData.Initialise(this.Device);

            // Each parameter becomes a descriptor carrying its own category, cast to Parameter for
            // the descriptor.
            this.PropertyGridData.AddRange(this.dcsData.DriveControlledHomingParameters.ConvertAll(
                x => new DeviceParameterDescriptor(this.Device, (Parameter)x, x.Category)).ToArray());
        }

        private void OnMeasurement_Updated(object sender, EventArgs e)
        {
        }
    }
}
