/*
 * Configures a drive's digital inputs and outputs on one page. OnLoad reads the configuration once
 * into a shared service, gives that service to both configuration controls, subscribes to drive
 * access events and registers the input-state measurement, then picks the first panel. Checkbox
 * clicks go through checkBox_Selected, SelectConfigPanel and ShowConfigPanel, which ends in
 * UpdateControls. Write-access events switch standalone run on and off through the service, and
 * closing undoes it and unsubscribes. Measurement callbacks update the input bitmask and its hex
 * label.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using BelbeZa.MotionBench.Common;
using BelbeZa.MotionBench.Devices.Domain;
using BelbeZa.MotionBench.Foundation;
using BelbeZa.MotionBench.Standard.Domain;
using BelbeZa.MotionBench.Standard.Presentation.Controls;
using BelbeZa.MotionBench.Standard.Properties;
using Slf;

using LORREVEX.RT;

using BelbeZa.MotionBench.Standard.Presentation.Views.IoConfiguration;

namespace BelbeZa.MotionBench.Standard.Presentation.Views
{
    /// <summary>
    /// Hosts either the digital output or the digital input configuration control in configPanel,
    /// shows live input states, and enables Save only under Full write access. While the drive is
    /// disabled and write access is Full, standalone run is kept on for as long as the page is
    /// open.
    /// </summary>
    public class IOConfigurationPage : Page
    {
        /// <summary>
        /// Assigned in OnLoad from Device. OnClosing is the only member that tests it for null, so
        /// every other method relies on OnLoad having run first.
        /// </summary>
        private Drive drive;
        /// <summary>
        /// Created once per OnLoad. It carries the values read from the drive and is the channel
        /// through which standalone run is switched.
        /// </summary>
        private IDigitalIOConfigService digitalIOConfigService;
        private DigitalOutputConfiguration digitalOutputConfiguration;
        private DigitalInputConfiguration digitalInputConfiguration;

        /// <summary>
        /// The control now hosted in configPanel. It stays null until the first ShowConfigPanel,
        /// and Save and UpdateControls skip it while it is null.
        /// </summary>
        private DigitalConfiguration currentConfigControl = null;

        private Panel panel1;
        private GroupBox groupBox_digitalInputs;
        /// <summary>
        /// Read-only display of ten input bits. Its Value is compared on each measurement update to
        /// skip repaints when nothing changed.
        /// </summary>
        private Bitmask bitmaskCtrl_DigitalInputs;
        private Label digitalInputLabel;
        private Button button_Save;
        private SplitContainer splitContainer1;
        private Panel panel3;
        private TableLayoutPanel tableLayoutPanel1;
        private TableLayoutPanel tableLayoutPanel3;
        private TableLayoutPanel tableLayoutPanel4;
        private CheckBox checkBox_DigiOut;
        private CheckBox checkBox_DigiIn;
        private Panel configPanel;
        private TableLayoutPanel tableLayoutPanel2;
        private PanelEx panelEx1;
        private PanelEx panelEx2;
        private IContainer components = null;

        /// <summary>
        /// Chooses which of the two configuration controls SelectConfigPanel hosts.
        /// </summary>
        private enum ConfigPanel
        {
            DigitalInput,
            DigitalOutput
        };

        public IOConfigurationPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Runs through a BackgroundWorker, so calls that touch controls from here go through the
        /// Invoke-marshalling methods.
        /// </summary>
        protected override void OnLoad(BackgroundWorker worker, DoWorkEventArgs e)
        {
            base.OnLoad(worker, e);

            drive = Device as Drive;

            // Each page load builds its own service for this drive.
            digitalIOConfigService = new DigitalIOConfigService(drive);

            // digital IO
            digitalOutputConfiguration = new DigitalOutputConfiguration(drive);
            // Fill docking makes the control take the whole of configPanel once ShowConfigPanel
            // adds it.
            digitalOutputConfiguration.Dock = DockStyle.Fill;

            digitalInputConfiguration = new DigitalInputConfiguration(drive);
            digitalInputConfiguration.Dock = DockStyle.Fill;

            // Both configuration controls share this single service, so they work on the values
            // read here.
            digitalIOConfigService.Read();

            digitalOutputConfiguration.DigitalIOConfigService = digitalIOConfigService;
            digitalInputConfiguration.DigitalIOConfigService = digitalIOConfigService;
            
            // subscribe to events
            drive.PropertyChanged += DevicePropertyChanged;
            // Changing fires before the access switch and Changed after it. Together they keep
            // standalone run tied to Full access.
            drive.WriteAccessChanging += Drive_WriteAccessChanging;
            drive.WriteAccessChanged += Drive_WriteAccessChanged;

            // The input word is sampled at the Task1 rate and delivered to
            // InputValuesMeasurement_Updated. Sampling begins only when MeasurementService starts
            // in OnActivated.
            MeasurementService.Register(new Parameter("HWDIO_u32InputValues"), drive, InputValuesMeasurement_Updated, SampleRate.Task1);

            // Runs before SelectConfigPanel, so currentConfigControl is still null and only the
            // Save button is updated. ShowConfigPanel calls UpdateControls again once a control is
            // shown.
            ApplyWriteAccess();

            ConfigPanel initialDisplayedConfigPanel = ConfigPanel.DigitalOutput;

            // With DCSM the page opens on the input panel. Without it, the input checkbox is
            // disabled and the output panel is shown.
            if (!digitalIOConfigService.IsDcsmSupported())
            {
                // DCSM not supported - don't allow the user to configure the digital inputs
                checkBox_DigiIn.Enabled = false;
                initialDisplayedConfigPanel = ConfigPanel.DigitalOutput;
            }
            else
            {
                initialDisplayedConfigPanel = ConfigPanel.DigitalInput;
            }

            // Hosting the chosen control also calls its OnLoad and refreshes the controls for the
            // current access level.
            SelectConfigPanel(initialDisplayedConfigPanel);
        }

        /// <summary>
        /// Standalone run is switched off only under the same conditions that switched it on, and
        /// not when the drive already reports standalone mode. The handlers are removed afterwards
        /// so the drive no longer calls into the closed page.
        /// </summary>
        protected override void OnClosing(object sender, System.EventArgs e)
        {
            base.OnClosing(sender, e);

            if (drive != null)
            {
                if(!(drive.IsEnabled))
                {
                    if (digitalIOConfigService != null)
                    {
                        if (!(drive.IsStandaloneModeEnabled))
                        {
                            if (drive.WriteAccess == DriveWriteAccess.Full)
                            {
                                digitalIOConfigService.EnableStandaloneRun(false);
                            }
                        }
                    }
                }
                
                drive.PropertyChanged -= DevicePropertyChanged;
                drive.WriteAccessChanging -= Drive_WriteAccessChanging;
                drive.WriteAccessChanged -= Drive_WriteAccessChanged;
            }
        }

        /// <summary>
        /// The service is started on every activation. ShowConfigPanel restarts it when a panel
        /// switch happens while it is already running.
        /// </summary>
        protected override void OnActivated(object sender, System.EventArgs e)
        {
            base.OnActivated(sender, e);
            try
            {
                // An LORREVEX_RTException is logged rather than thrown, so the page still activates.
                MeasurementService.Start();
            }
            catch (LORREVEX_RTException ex)
            {
                LoggerService.GetLogger().Error("Drive error while activating IO configuration page: " + ex.Message);
            }
        }

        /// <summary>
        /// Only switches standalone run on. Switching it off is left to Drive_WriteAccessChanging
        /// and OnClosing. Called once, from OnLoad.
        /// </summary>
        private void ApplyWriteAccess()
        {
            if (!(drive.IsEnabled))
            {
                if (drive.WriteAccess == DriveWriteAccess.Full)
                {
                    digitalIOConfigService.EnableStandaloneRun(true);
                }
            }

            UpdateControls();
        }

        /// <summary>
        /// Re-enables standalone run when Full access is regained on a disabled drive. Controls are
        /// refreshed through DevicePropertyChanged, not here.
        /// </summary>
        private void Drive_WriteAccessChanged(object sender, DriveWriteAccessChangeEventArgs e)
        {
            // Uses the same condition as ApplyWriteAccess. For example, a change from Read to Full
            // on a disabled drive turns standalone run on here.
            if (!(drive.IsEnabled))
            {
                if (drive.WriteAccess == DriveWriteAccess.Full)
                {
                    digitalIOConfigService.EnableStandaloneRun(true);
                }
            }
        }

        /// <summary>
        /// Tests e.OldValue because this runs before the change. Standalone run is switched off
        /// only if it was being held under Full access that is now being given up.
        /// </summary>
        private void Drive_WriteAccessChanging(object sender, DriveWriteAccessChangeEventArgs e)
        {
            if (!(drive.IsEnabled))
            {
                // For example, a change from Full to Read on a disabled drive switches standalone
                // run off. A change from Read to Full is ignored here and handled by
                // Drive_WriteAccessChanged.
                if (e.OldValue == DriveWriteAccess.Full)
                {
                    digitalIOConfigService.EnableStandaloneRun(false);
                }
            }
        }

        private void DevicePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Other property changes are ignored. Only these two can change what the controls and
            // the Save button should allow.
            if (e.PropertyName == "IsEnabled" || e.PropertyName == "WriteAccess")
            {
                UpdateControls();
            }
        }

        /// <summary>
        /// Called from the load worker and from drive events, so the call is marshalled onto the UI
        /// thread.
        /// </summary>
        private void UpdateControls()
        {
            if (this.InvokeRequired)
            {
                // Invoke is synchronous, so the drive or worker thread waits until the UI thread
                // has finished the refresh.
                this.Invoke(new Action(UpdateControls));
            }
            else
            {
                bool isFullWriteAccess = false;

                if (drive.WriteAccess == DriveWriteAccess.Full)
                {
                    isFullWriteAccess = true;
                }

                if (currentConfigControl != null)
                {
                    // The raw access level is passed on so the hosted control decides its own
                    // enabling.
                    currentConfigControl.UpdateControls(drive.WriteAccess);
                }
                
                button_Save.Enabled = isFullWriteAccess;
            }
        }

        /// <summary>
        /// Updates controls for digital inputs based on measurement.
        /// </summary>
        private void InputValuesMeasurement_Updated(object sender, EventArgs e)
        {
            // Senders that are not an IMeasurement are ignored.
            IMeasurement measurement = sender as IMeasurement;

            if (measurement != null)
            {
                // The measured value arrives as a double and is truncated to ulong. For example,
                // 5.0 becomes 5, with bits 0 and 2 set.
                ulong diValue = (ulong)((double)measurement.Parameter.Value);

                // Skips the Invoke when the inputs are unchanged.
                if (bitmaskCtrl_DigitalInputs.Value != diValue)
                {
                    bitmaskCtrl_DigitalInputs.Value = diValue;

                    // X2 pads to at least two hex digits: 5 shows as "0x05" and 1023 as "0x3FF".
                    Action updateTextAction = () => digitalInputLabel.Text = string.Format("0x{0:X2}", bitmaskCtrl_DigitalInputs.Value);
                    // Invoke blocks the measurement callback until the UI thread has written the
                    // label.
                    this.Invoke(updateTextAction);
                }
            }
        }

        /// <summary>
        /// Does nothing when no control is hosted. The button itself is only enabled under Full
        /// write access.
        /// </summary>
        private void button_Save_Click(object sender, EventArgs e)
        {
            if(currentConfigControl != null)
            {
                currentConfigControl.SaveParameters();
            }
        }

        /// <summary>
        /// The control's OnLoad runs on every switch, not only the first. A null control leaves the
        /// panel empty.
        /// </summary>
        private void ShowConfigPanel(DigitalConfiguration control)
        {
            // The lambda re-enters this method on the UI thread with the same control.
            MethodInvoker method = () => ShowConfigPanel(control);

            if (this.InvokeRequired)
            {
                this.Invoke(method);
            }
            else
            {
                // Set before the panel is rebuilt so the UpdateControls call at the end refreshes
                // the newly shown control.
                currentConfigControl = control;

                // Clear only detaches the previous control. Both controls stay referenced in
                // fields and are added again on the next switch.
                this.configPanel.Controls.Clear();

                if(currentConfigControl != null)
                {
                    // Giving the control the MeasurementService lets it register its own
                    // measurements before it is displayed.
                    currentConfigControl.OnLoad(MeasurementService);
                    this.configPanel.Controls.Add(currentConfigControl);

                    // A measurement the panel registers while the service runs is only sampled
                    // once the service downloads its list again.
                    if (MeasurementService.IsRunning)
                    {
                        MeasurementService.Stop();
                        MeasurementService.Start();
                    }
                }

                // Runs even when the control is null, so the Save button still follows the current
                // access level.
                UpdateControls();
            }
        }

        /// <summary>
        /// Keeps exactly one of the two button-style checkboxes checked, so they behave like radio
        /// buttons.
        /// </summary>
        private void SelectConfigPanel(ConfigPanel configPanel)
        {
            MethodInvoker method = () => SelectConfigPanel(configPanel);

            if (this.InvokeRequired)
            {
                this.Invoke(method);
            }
            else
            {
                // Stays null for a value outside the enum, which leaves configPanel empty.
                DigitalConfiguration selectedConfigControl = null;

                switch (configPanel)
                {
                    case ConfigPanel.DigitalOutput:
                        // Each case unchecks the other checkbox before checking its own, so
                        // exactly one stays checked.
                        checkBox_DigiIn.Checked = false;
                        checkBox_DigiOut.Checked = true;
                        selectedConfigControl = digitalOutputConfiguration;
                        break;

                    case ConfigPanel.DigitalInput:
                        checkBox_DigiOut.Checked = false;
                        checkBox_DigiIn.Checked = true;
                        selectedConfigControl = digitalInputConfiguration;
                        break;
                }

                ShowConfigPanel(selectedConfigControl);
            }
        }

        /// <summary>
        /// A click toggles the checkbox before this runs, so clicking the already-checked one
        /// unchecks it. SelectConfigPanel checks it again. An unknown sender falls back to the
        /// output panel.
        /// </summary>
        private void checkBox_Selected(object sender, EventArgs e)
        {
            // Click always supplies the clicked checkbox as sender, so the default matters only
            // for other callers.
            ConfigPanel configPanel = ConfigPanel.DigitalOutput;

            if (sender.Equals(checkBox_DigiIn))
            {
                configPanel = ConfigPanel.DigitalInput;
            }
            else if (sender.Equals(checkBox_DigiOut))
            {
                configPanel = ConfigPanel.DigitalOutput;
            }

            SelectConfigPanel(configPanel);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds a horizontal split container. The top holds a 620-pixel column with the two
        /// panel-selector checkboxes above configPanel, plus a column for the input states. The
        /// bottom is a fixed-size strip holding the Save button. Both checkbox Click events go to
        /// checkBox_Selected.
        /// </summary>
        private void InitializeComponent()
        {
            this.panel3 = new Panel();
            this.splitContainer1 = new SplitContainer();
            this.tableLayoutPanel1 = new TableLayoutPanel();
            this.panel1 = new Panel();
            this.panelEx2 = new PanelEx();
            this.tableLayoutPanel3 = new TableLayoutPanel();
            this.tableLayoutPanel4 = new TableLayoutPanel();
            this.checkBox_DigiIn = new CheckBox();
            this.checkBox_DigiOut = new CheckBox();
            this.configPanel = new Panel();
            this.groupBox_digitalInputs = new GroupBox();
            this.tableLayoutPanel2 = new TableLayoutPanel();
            this.digitalInputLabel = new Label();
            this.bitmaskCtrl_DigitalInputs = new Bitmask();
            this.panelEx1 = new PanelEx();
            this.button_Save = new Button();
            this.panel3.SuspendLayout();
            ((ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this.panel1.SuspendLayout();
            this.panelEx2.SuspendLayout();
            this.tableLayoutPanel3.SuspendLayout();
            this.tableLayoutPanel4.SuspendLayout();
            this.groupBox_digitalInputs.SuspendLayout();
            this.tableLayoutPanel2.SuspendLayout();
            this.panelEx1.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel3
            // 
            this.panel3.Controls.Add(this.splitContainer1);
            this.panel3.Dock = DockStyle.Fill;
            this.panel3.Location = new Point(0, 0);
            this.panel3.MinimumSize = new Size(779, 616);
            this.panel3.Name = "panel3";
            this.panel3.Size = new Size(782, 623);
            this.panel3.TabIndex = 3;
            // 
            // splitContainer1
            // 
            this.splitContainer1.Dock = DockStyle.Fill;
            this.splitContainer1.FixedPanel = FixedPanel.Panel2;
            this.splitContainer1.IsSplitterFixed = true;
            this.splitContainer1.Location = new Point(0, 0);
            this.splitContainer1.Name = "splitContainer1";
            this.splitContainer1.Orientation = Orientation.Horizontal;
            this.splitContainer1.Panel1.Controls.Add(this.tableLayoutPanel1);
            this.splitContainer1.Panel2.Controls.Add(this.panelEx1);
            this.splitContainer1.Size = new Size(782, 623);
            this.splitContainer1.SplitterDistance = 555;
            this.splitContainer1.TabIndex = 2;
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 2;
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 620F));
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle());
            this.tableLayoutPanel1.Controls.Add(this.panel1, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.groupBox_digitalInputs, 1, 0);
            this.tableLayoutPanel1.Dock = DockStyle.Fill;
            this.tableLayoutPanel1.Location = new Point(0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 1;
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            this.tableLayoutPanel1.Size = new Size(782, 555);
            this.tableLayoutPanel1.TabIndex = 1;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.panelEx2);
            this.panel1.Dock = DockStyle.Fill;
            this.panel1.Location = new Point(3, 3);
            this.panel1.Name = "panel1";
            this.panel1.Size = new Size(614, 549);
            this.panel1.TabIndex = 0;
            // 
            // panelEx2
            // 
            this.panelEx2.BorderColor = SystemColors.ControlDark;
            this.panelEx2.BorderWidth = 1;
            this.panelEx2.Controls.Add(this.tableLayoutPanel3);
            this.panelEx2.Dock = DockStyle.Fill;
            this.panelEx2.Location = new Point(0, 0);
            this.panelEx2.Name = "panelEx2";
            this.panelEx2.Padding = new Padding(3);
            this.panelEx2.Size = new Size(614, 549);
            this.panelEx2.TabIndex = 3;
            // 
            // tableLayoutPanel3
            // 
            this.tableLayoutPanel3.ColumnCount = 1;
            this.tableLayoutPanel3.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this.tableLayoutPanel3.Controls.Add(this.tableLayoutPanel4, 0, 0);
            this.tableLayoutPanel3.Controls.Add(this.configPanel, 0, 1);
            this.tableLayoutPanel3.Dock = DockStyle.Fill;
            this.tableLayoutPanel3.Location = new Point(3, 3);
            this.tableLayoutPanel3.Name = "tableLayoutPanel3";
            this.tableLayoutPanel3.RowCount = 2;
            this.tableLayoutPanel3.RowStyles.Add(new RowStyle(SizeType.Absolute, 48F));
            this.tableLayoutPanel3.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            this.tableLayoutPanel3.Size = new Size(608, 543);
            this.tableLayoutPanel3.TabIndex = 2;
            // 
            // tableLayoutPanel4
            // 
            this.tableLayoutPanel4.ColumnCount = 2;
            this.tableLayoutPanel4.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            this.tableLayoutPanel4.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            this.tableLayoutPanel4.Controls.Add(this.checkBox_DigiIn, 1, 0);
            this.tableLayoutPanel4.Controls.Add(this.checkBox_DigiOut, 0, 0);
            this.tableLayoutPanel4.Dock = DockStyle.Fill;
            this.tableLayoutPanel4.Location = new Point(3, 3);
            this.tableLayoutPanel4.Name = "tableLayoutPanel4";
            this.tableLayoutPanel4.RowCount = 1;
            this.tableLayoutPanel4.RowStyles.Add(new RowStyle(SizeType.Percent, 50F));
            this.tableLayoutPanel4.RowStyles.Add(new RowStyle(SizeType.Percent, 50F));
            this.tableLayoutPanel4.Size = new Size(602, 42);
            this.tableLayoutPanel4.TabIndex = 0;
            // 
            // checkBox_DigiIn
            // 
            this.checkBox_DigiIn.Appearance = Appearance.Button;
            this.checkBox_DigiIn.AutoSize = true;
            this.checkBox_DigiIn.Dock = DockStyle.Fill;
            this.checkBox_DigiIn.FlatStyle = FlatStyle.Flat;
            this.checkBox_DigiIn.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold);
            this.checkBox_DigiIn.Image = Resources.digitalIn;
            this.checkBox_DigiIn.ImageAlign = ContentAlignment.MiddleLeft;
            this.checkBox_DigiIn.Location = new Point(301, 3);
            this.checkBox_DigiIn.Margin = new Padding(0, 3, 2, 4);
            this.checkBox_DigiIn.Name = "checkBox_DigiIn";
            this.checkBox_DigiIn.Size = new Size(299, 35);
            this.checkBox_DigiIn.TabIndex = 1;
            this.checkBox_DigiIn.Text = "Digital Input Configuration";
            this.checkBox_DigiIn.TextAlign = ContentAlignment.MiddleCenter;
            this.toolTipDisabled.SetToolTip(this.checkBox_DigiIn, "This function is not supported by the connected device");
            this.checkBox_DigiIn.UseVisualStyleBackColor = true;
            this.checkBox_DigiIn.Click += new EventHandler(this.checkBox_Selected);
            // 
            // checkBox_DigiOut
            // 
            this.checkBox_DigiOut.Appearance = Appearance.Button;
            this.checkBox_DigiOut.AutoSize = true;
            this.checkBox_DigiOut.Checked = true;
            this.checkBox_DigiOut.CheckState = CheckState.Checked;
            this.checkBox_DigiOut.Dock = DockStyle.Fill;
            this.checkBox_DigiOut.FlatStyle = FlatStyle.Flat;
            this.checkBox_DigiOut.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold);
            this.checkBox_DigiOut.ForeColor = SystemColors.ControlText;
            this.checkBox_DigiOut.Image = Resources.digitalOut;
            this.checkBox_DigiOut.ImageAlign = ContentAlignment.MiddleLeft;
            this.checkBox_DigiOut.Location = new Point(0, 3);
            this.checkBox_DigiOut.Margin = new Padding(0, 3, 2, 4);
            this.checkBox_DigiOut.Name = "checkBox_DigiOut";
            this.checkBox_DigiOut.Size = new Size(299, 35);
            this.checkBox_DigiOut.TabIndex = 0;
            this.checkBox_DigiOut.Text = "Digital Output Configuration";
            this.checkBox_DigiOut.TextAlign = ContentAlignment.MiddleCenter;
            this.checkBox_DigiOut.UseVisualStyleBackColor = true;
            this.checkBox_DigiOut.Click += new EventHandler(this.checkBox_Selected);
            // 
            // configPanel
            // 
            this.configPanel.Dock = DockStyle.Fill;
            this.configPanel.Location = new Point(0, 48);
            this.configPanel.Margin = new Padding(0);
            this.configPanel.Name = "configPanel";
            this.configPanel.Size = new Size(608, 495);
            this.configPanel.TabIndex = 1;
            // 
            // groupBox_digitalInputs
            // 
            this.groupBox_digitalInputs.Controls.Add(this.tableLayoutPanel2);
            this.groupBox_digitalInputs.Dock = DockStyle.Fill;
            this.groupBox_digitalInputs.Location = new Point(623, 3);
            this.groupBox_digitalInputs.Name = "groupBox_digitalInputs";
            this.groupBox_digitalInputs.Size = new Size(156, 549);
            this.groupBox_digitalInputs.TabIndex = 0;
            this.groupBox_digitalInputs.TabStop = false;
            this.groupBox_digitalInputs.Text = "Digital Input States";
            // 
            // tableLayoutPanel2
            // 
            this.tableLayoutPanel2.ColumnCount = 1;
            this.tableLayoutPanel2.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this.tableLayoutPanel2.Controls.Add(this.digitalInputLabel, 0, 0);
            this.tableLayoutPanel2.Controls.Add(this.bitmaskCtrl_DigitalInputs, 0, 1);
            this.tableLayoutPanel2.Dock = DockStyle.Fill;
            this.tableLayoutPanel2.Location = new Point(3, 16);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            this.tableLayoutPanel2.RowCount = 2;
            this.tableLayoutPanel2.RowStyles.Add(new RowStyle(SizeType.Absolute, 35F));
            this.tableLayoutPanel2.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            this.tableLayoutPanel2.Size = new Size(150, 530);
            this.tableLayoutPanel2.TabIndex = 2;
            // 
            // digitalInputLabel
            // 
            this.digitalInputLabel.AutoSize = true;
            this.digitalInputLabel.BorderStyle = BorderStyle.FixedSingle;
            this.digitalInputLabel.Dock = DockStyle.Fill;
            this.digitalInputLabel.Location = new Point(3, 0);
            this.digitalInputLabel.Name = "digitalInputLabel";
            this.digitalInputLabel.Size = new Size(144, 35);
            this.digitalInputLabel.TabIndex = 1;
            this.digitalInputLabel.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // bitmaskCtrl_DigitalInputs
            // 
            this.bitmaskCtrl_DigitalInputs.AutoLayout = false;
            this.bitmaskCtrl_DigitalInputs.BitCount = 10;
            this.bitmaskCtrl_DigitalInputs.BitNotSetColor = Color.LightGray;
            this.bitmaskCtrl_DigitalInputs.BitSetColor = Color.SkyBlue;
            this.bitmaskCtrl_DigitalInputs.Cursor = Cursors.Default;
            this.bitmaskCtrl_DigitalInputs.Dock = DockStyle.Fill;
            this.bitmaskCtrl_DigitalInputs.ForeColor = Color.Black;
            this.bitmaskCtrl_DigitalInputs.Location = new Point(3, 38);
            this.bitmaskCtrl_DigitalInputs.Name = "bitmaskCtrl_DigitalInputs";
            this.bitmaskCtrl_DigitalInputs.Orientation = Orientation.Horizontal;
            this.bitmaskCtrl_DigitalInputs.ReadOnly = true;
            this.bitmaskCtrl_DigitalInputs.Size = new Size(144, 489);
            this.bitmaskCtrl_DigitalInputs.TabIndex = 0;
            this.bitmaskCtrl_DigitalInputs.Value = ((ulong)(0ul));
            // 
            // panelEx1
            // 
            this.panelEx1.BorderColor = SystemColors.ControlDark;
            this.panelEx1.BorderWidth = 1;
            this.panelEx1.Controls.Add(this.button_Save);
            this.panelEx1.Dock = DockStyle.Fill;
            this.panelEx1.Location = new Point(0, 0);
            this.panelEx1.Name = "panelEx1";
            this.panelEx1.Padding = new Padding(5, 3, 3, 3);
            this.panelEx1.Size = new Size(782, 64);
            this.panelEx1.TabIndex = 1;
            // 
            // button_Save
            // 
            this.button_Save.Location = new Point(24, 22);
            this.button_Save.Name = "button_Save";
            this.button_Save.Size = new Size(75, 23);
            this.button_Save.TabIndex = 4;
            this.button_Save.Text = "Save";
            this.toolTipDisabled.SetToolTip(this.button_Save, "Full write access is required to save parameters");
            this.button_Save.UseVisualStyleBackColor = true;
            this.button_Save.Click += new EventHandler(this.button_Save_Click);
            // 
            // IOConfigurationPage
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.panel3);
            this.Name = "IOConfigurationPage";
            this.Size = new Size(782, 623);
            this.panel3.ResumeLayout(false);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            ((ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.panelEx2.ResumeLayout(false);
            this.tableLayoutPanel3.ResumeLayout(false);
            this.tableLayoutPanel4.ResumeLayout(false);
            this.tableLayoutPanel4.PerformLayout();
            this.groupBox_digitalInputs.ResumeLayout(false);
            this.tableLayoutPanel2.ResumeLayout(false);
            this.tableLayoutPanel2.PerformLayout();
            this.panelEx1.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
