/*
 * Page for the drive controlled homing operation mode. It chooses the command name and status word
 * parameter by the device's fieldbus (CoE or SoE). It shows that status word in an
 * OperationModeStatusDisplay, plots position parameters and fills the property grid from DchData,
 * plus two digital input entries when supported. OnLoad gets BackgroundWorker arguments and
 * creates the status display through Invoke. OnActivated then registers the status word so
 * OnMeasurement_Updated can end the run when the drive reports completion. OnLoad must set
 * statusWordParameter before OnActivated uses it.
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
using System.Globalization;

namespace BelbeZa.MotionBench.Standard.Presentation.Views
{
    public partial class DchOperationModePage : OperationModePage
    {
        // ----------------------------------------------------------------------------------------
        // Fields
        // ----------------------------------------------------------------------------------------

         DeviceParameter statusWordParameter;
         /// <summary>
         /// Assigned inside the Invoke in OnLoad; buttonRun_Click relies on it being set by then.
         /// </summary>
         OperationModeStatusDisplay operationModeStatusDisplay;
         
         /// <summary>
         /// Supplies PlotParameterList and DriveControlledHomingParameters once Initialise has run
         /// in OnInitPropertyGrid.
         /// </summary>
         DchData dchData = new DchData();
         DynamicPropertyCollection propertyGridData = new DynamicPropertyCollection();

        // ----------------------------------------------------------------------------------------
        // Constructor
        // ----------------------------------------------------------------------------------------

        /// <summary>
        /// Initializes a new instance of the <see cref="DchOperationModePage" /> class.
        /// </summary>
        public DchOperationModePage()
        {
            this.InitializeComponent();
        }

        // ----------------------------------------------------------------------------------------
        // Methods
        // ----------------------------------------------------------------------------------------

        private void buttonRun_Click(object sender, EventArgs e)
        {
            // On a run press every status row gets a fresh cursor from the measurement service.
            operationModeStatusDisplay.Reset();
        }

        /// <summary>
        /// Fieldbus types other than CoE and SoE get an empty name.
        /// </summary>
        protected override string OperarionModeName
        {
            get 
            { 
                if(this.Device.FieldBusType == FieldBusType.CoE)
                {
                    return "DriveControlledHoming";
                }
                else if(this.Device.FieldBusType == FieldBusType.SoE)
                {
                    return "DCH__biDCH_ProcCmd";
                }

                return string.Empty;
            }
        }

         protected override void OnLoad(BackgroundWorker worker, DoWorkEventArgs e)
        {
            base.OnLoad(worker, e);

            // For any other fieldbus type statusWordParameter stays null and is passed on as null
            // below.
            if(this.Device.FieldBusType == FieldBusType.CoE)
            {
                this.statusWordParameter = new DeviceParameter(new Parameter("CIA__biStatusWord"), Device);
            }
            else if(this.Device.FieldBusType == FieldBusType.SoE)
            {
                this.statusWordParameter = new DeviceParameter(new Parameter("DCH__en16MainState"), Device);
            }

            // Each OnLoad call adds one more subscription to the run button.
            buttonRun.Click += new EventHandler(this.buttonRun_Click);

            // Invoke runs the block on the UI thread and waits for it, so
            // operationModeStatusDisplay is set once OnLoad returns.
            this.Invoke((MethodInvoker)delegate
            {
                this.operationModeStatusDisplay = new OperationModeStatusDisplay(this.Device, this.MeasurementService);
                this.SetStatusPanel(this.operationModeStatusDisplay);

                // As the display's first parameter, the status word is registered there with the
                // display's own update callback.
                this.operationModeStatusDisplay.AddMonitorParameter(this.statusWordParameter);

                this.operationModeStatusDisplay.ResizeListViewColumns();

                this.toolTipDisabled.SetToolTip(this.buttonRun, Resources.DCHTooltipMessage);
            });
        }

        protected override void OnActivated(object sender, EventArgs e)
        {
            base.OnActivated(sender, e);

            // The page registers the status word again with its own callback, so it can watch for
            // completion independently of the display.
            this.MeasurementService.Register(this.statusWordParameter, this.Device, OnMeasurement_Updated, SampleRate.Task1);
        }
 
        protected override void OnInitPlot()
        {
            // Only the first plot parameter sets the label, and every plot shares it. With units
            // "mm" the label is "Position [mm]".
            string label = null;
            foreach (Parameter param in this.dchData.PlotParameterList)
            {
                if (label == null)
                {
                    label = string.Format("Position [{0}]", new DeviceParameter(param, this.Device).Units);
                }

                this.ParameterPlotControl.AddPlot(new DeviceParameter(param, this.Device), label);
            }   
        }

        protected override void OnInitPropertyGrid(DynamicPropertyCollection dynamicPropertyCollection)
        {
            // Initialise must precede the read of DriveControlledHomingParameters below.
            this.dchData.Initialise(this.Device);

            // Each homing parameter becomes a descriptor carrying its own category, cast to
            // Parameter for the descriptor.
            this.PropertyGridData.AddRange(this.dchData.DriveControlledHomingParameters.ConvertAll(
                x => new DeviceParameterDescriptor(this.Device, (Parameter)x, x.Category)).ToArray());

            DigitalIOConfigService digitalIOConfigService = new DigitalIOConfigService(this.Device);
            // The trigger and home switch rows appear only on devices that report DCSM support;
            // each gets its own DigitalIOConfigService.
            if (digitalIOConfigService.IsDcsmSupported())
            {
                // Add the DigitalInput function to the property grid when changing propertygrid object
                DigitalInputFuntion digitalInputFunction = new DigitalInputFuntion(new DigitalIOConfigService(this.Device), "DCSM_boHome");
                // Marked read-only so the value is changed only through
                // DigitalInputSelectionUIEditor, not by typing.
                this.PropertyGridData.Add(Resources.DigitalInput,
                                      typeof(string),
                                      digitalInputFunction,
                                      new ReadOnlyAttribute(true),
                                      new DefaultValueAttribute(digitalInputFunction),
                                      new CategoryAttribute(Resources.DigitalInputTrigger),
                                      new EditorAttribute(typeof(DigitalInputSelectionUIEditor), typeof(UITypeEditor)),
                                      new DescriptionAttribute("Digital input to trigger drive controlled homing"));

                // Add the HomeSwitch DigitalInput function to the property grid when changing propertygrid object
                DigitalInputFuntion HomeSwitchDigitalInputFunction = new DigitalInputFuntion(new DigitalIOConfigService(this.Device), "DCH_boHomeSwitch_Input");
                this.PropertyGridData.Add("Homing switch input",
                                      typeof(string),
                                      HomeSwitchDigitalInputFunction,
                                      new ReadOnlyAttribute(true),
                                      new DefaultValueAttribute(digitalInputFunction),
                                      new CategoryAttribute(Resources.DigitalInputTrigger),
                                      new EditorAttribute(typeof(DigitalInputSelectionUIEditor), typeof(UITypeEditor)),
                                      new DescriptionAttribute("Digital input to indicate when drive reached homing position"));
            }

        }

        private void OnMeasurement_Updated(object sender, EventArgs e)
        {
            // Read without a cursor, unlike the status display's rows.
            IEnumerable<MeasurementSample> samples = this.MeasurementService.GetSamples(this.statusWordParameter, this.Device);

            if (samples != null && samples.Count() > 0)
            {                    
                // The last sample is converted to an int with the invariant culture and read as
                // DriveStatusCoE bit fields.
                DriveStatusCoE status = (DriveStatusCoE)Convert.ToInt32(samples.Last().Value, CultureInfo.InvariantCulture);
                // Either bit equal to 1 ends the run: the operation command is reset and IsRunning
                // cleared.
                if (status.TargetReached == 1U || status.OperationMode == 1U)
                {
                    this.OperationCommand.Reset();
                    this.IsRunning = false;
                }
            }
        }
    }
}
