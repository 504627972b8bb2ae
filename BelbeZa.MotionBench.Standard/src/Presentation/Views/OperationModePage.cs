using System;
using System.ComponentModel;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using BelbeZa.MotionBench.Devices.Domain;
using BelbeZa.MotionBench.Foundation;
using BelbeZa.MotionBench.Standard.Presentation.Controls;
using BelbeZa.MotionBench.Standard.Presentation.Controls.PropertyGrid;
using BelbeZa.MotionBench.Standard.Properties;

namespace BelbeZa.MotionBench.Standard.Presentation.Views
{
    /// <summary>
    /// The base of the operation mode pages: the mode's parameters in a grid, a status panel the
    /// page fills, a Run button and a plot of the mode's signals. Run starts the measurements and
    /// the operation command (OperarionModeName), Run again stops both; the command stops too
    /// when the page closes, and the page's measurements are dropped. Run needs full write access.
    /// </summary>
    public class OperationModePage : Page
    {
        protected Button buttonRun;
        private SplitContainer splitContainer;
        private System.Windows.Forms.PropertyGrid propertyGrid;
        private Panel statusPanel;
        private ParameterPlotControl parameterPlotControl;
        private readonly DynamicPropertyCollection propertyGridData = new DynamicPropertyCollection();
        private bool isRunning;

        public OperationModePage()
        {
            this.InitializeComponent();
            this.buttonRun.Click += this.ButtonRun_Click;
        }

        /// <summary>
        /// The mode the Run button starts: on SoE drives the name of its procedure command
        /// parameter; on CoE drives the name of the profile mode, which is run by the control
        /// word's operation mode bit.
        /// </summary>
        protected virtual string OperarionModeName
        {
            get { return string.Empty; }
        }

        protected DynamicPropertyCollection PropertyGridData
        {
            get { return this.propertyGridData; }
        }

        protected ParameterPlotControl ParameterPlotControl
        {
            get { return this.parameterPlotControl; }
        }

        protected IExecutable OperationCommand { get; private set; }

        protected bool IsRunning
        {
            get
            {
                return this.isRunning;
            }

            set
            {
                this.isRunning = value;
                this.BeginInvoke(new Action(() => this.buttonRun.Text = value ? Resources.LabelStop : Resources.LabelStart));
            }
        }

        protected override void OnLoad(BackgroundWorker worker, DoWorkEventArgs e)
        {
            base.OnLoad(worker, e);

            if (this.Device.ParameterExists(this.OperarionModeName))
            {
                this.OperationCommand = new ProcedureCommand(this.Device, this.OperarionModeName, false);
            }
            else
            {
                this.OperationCommand = new ControlWordOperationCommand(this.Device);
            }

            this.OnInitPropertyGrid(this.propertyGridData);

            this.Invoke((MethodInvoker)delegate
            {
                this.parameterPlotControl.InitPlot(new ParameterPlot(this.Device, this.MeasurementService));
                this.OnInitPlot();
            });

            if (this.Drive != null)
            {
                this.Drive.WriteAccessChanged += this.Drive_WriteAccessChanged;
            }
        }

        protected override void OnActivated(object sender, EventArgs e)
        {
            base.OnActivated(sender, e);

            // Shown once the page has added all its rows.
            this.propertyGrid.SelectedObject = this.propertyGridData;
            this.UpdateRunButton();
        }

        protected override void OnClosing(object sender, EventArgs e)
        {
            base.OnClosing(sender, e);

            if (this.Drive != null)
            {
                this.Drive.WriteAccessChanged -= this.Drive_WriteAccessChanged;
            }

            if (this.isRunning)
            {
                this.OperationCommand.Reset();
                this.isRunning = false;
            }

            // The plot has no way to deregister its measurements, so all are dropped.
            this.MeasurementService.Reset();
        }

        /// <summary>
        /// Adds the plots of the mode's signals to ParameterPlotControl.
        /// </summary>
        protected virtual void OnInitPlot()
        {
        }

        /// <summary>
        /// Adds the mode's parameters to the grid; runs on the load worker.
        /// </summary>
        protected virtual void OnInitPropertyGrid(DynamicPropertyCollection dynamicPropertyCollection)
        {
        }

        /// <summary>
        /// Shows the page's status control below the grid.
        /// </summary>
        protected void SetStatusPanel(Control control)
        {
            control.Dock = DockStyle.Fill;
            this.statusPanel.Controls.Clear();
            this.statusPanel.Controls.Add(control);
        }

        private void ButtonRun_Click(object sender, EventArgs e)
        {
            if (this.isRunning)
            {
                this.OperationCommand.Reset();
                this.MeasurementService.Stop();
                this.IsRunning = false;
                return;
            }

            // Measurements registered since the service started are sampled once it downloads
            // its list again.
            if (this.MeasurementService.IsRunning)
            {
                this.MeasurementService.Stop();
            }

            this.MeasurementService.Start();
            this.IsRunning = true;

            ThreadPool.QueueUserWorkItem(x =>
            {
                if (this.OperationCommand.Execute() != ExecuteResult.Success)
                {
                    this.IsRunning = false;
                }
            });
        }

        private void Drive_WriteAccessChanged(object sender, DriveWriteAccessChangeEventArgs e)
        {
            this.BeginInvoke(new Action(this.UpdateRunButton));
        }

        private void UpdateRunButton()
        {
            this.buttonRun.Enabled = this.Drive != null && this.Drive.WriteAccess == DriveWriteAccess.Full;
        }

        private void InitializeComponent()
        {
            this.splitContainer = new SplitContainer();
            this.propertyGrid = new System.Windows.Forms.PropertyGrid();
            this.statusPanel = new Panel();
            this.buttonRun = new Button();
            this.parameterPlotControl = new ParameterPlotControl();
            var layout = new TableLayoutPanel();
            ((ISupportInitialize)this.splitContainer).BeginInit();
            this.splitContainer.SuspendLayout();
            this.SuspendLayout();

            this.splitContainer.Dock = DockStyle.Fill;
            this.splitContainer.FixedPanel = FixedPanel.Panel1;
            this.splitContainer.Name = "splitContainer";
            this.splitContainer.Size = new Size(783, 650);
            this.splitContainer.SplitterDistance = 320;
            this.splitContainer.Panel1.Controls.Add(layout);
            this.splitContainer.Panel2.Controls.Add(this.parameterPlotControl);

            layout.Dock = DockStyle.Fill;
            layout.ColumnCount = 1;
            layout.RowCount = 3;
            layout.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            layout.RowStyles.Add(new RowStyle(SizeType.Absolute, 120F));
            layout.RowStyles.Add(new RowStyle(SizeType.Absolute, 36F));
            layout.Controls.Add(this.propertyGrid, 0, 0);
            layout.Controls.Add(this.statusPanel, 0, 1);
            layout.Controls.Add(this.buttonRun, 0, 2);

            this.propertyGrid.Dock = DockStyle.Fill;
            this.propertyGrid.Name = "propertyGrid";
            this.propertyGrid.PropertySort = PropertySort.Categorized;
            this.propertyGrid.ToolbarVisible = false;

            this.statusPanel.Dock = DockStyle.Fill;
            this.statusPanel.Name = "statusPanel";

            this.buttonRun.Anchor = AnchorStyles.Right;
            this.buttonRun.Name = "buttonRun";
            this.buttonRun.Size = new Size(90, 26);
            this.buttonRun.Text = Resources.LabelStart;
            this.buttonRun.UseVisualStyleBackColor = true;

            this.parameterPlotControl.Dock = DockStyle.Fill;
            this.parameterPlotControl.Name = "parameterPlotControl";

            this.Controls.Add(this.splitContainer);
            this.Name = "OperationModePage";
            this.Size = new Size(783, 650);
            ((ISupportInitialize)this.splitContainer).EndInit();
            this.splitContainer.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Runs the mode of a CoE drive: sets the operation mode bit of the control word, keeping
        /// its other bits; Reset clears it.
        /// </summary>
        private class ControlWordOperationCommand : IExecutable
        {
            private readonly Device device;

            public ControlWordOperationCommand(Device device)
            {
                this.device = device;
            }

            public ExecuteResult Execute()
            {
                return this.Write(1) ? ExecuteResult.Success : ExecuteResult.Failed;
            }

            public void Reset()
            {
                this.Write(0);
            }

            private bool Write(uint operationMode)
            {
                var parameter = new Parameter("CIA__biControlWord");
                using (var reader = this.device.CreateReader())
                using (var writer = this.device.CreateWriter())
                {
                    if (!reader.Read(parameter))
                    {
                        return false;
                    }

                    DriveControlWordCoE controlWord = Convert.ToUInt32(parameter.Value);
                    controlWord.OperationMode = operationMode;
                    return writer.Write(parameter, (double)(uint)controlWord);
                }
            }
        }
    }
}
