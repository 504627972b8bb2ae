/*
 * Runs a four-page firmware update dialog: choose a gateway that offers a download service, choose
 * a device reached through it, pick and check a firmware file, then run the update and show its
 * progress. Gateway and device searches run on BackgroundWorker threads, and their completion
 * handlers fill list boxes on the UI thread. Later pages read those choices back through
 * SelectedGateway and SelectedDevice. Callers may set PreselectedDevice to jump straight to the
 * file page, or PreselectedGateway together with PreselectedDevices to land on device selection
 * with a given list. The last page removes the device from ConnectionService, listens to its
 * update events until UpdateCompleted arrives, and moves both events onto the UI thread.
 */
namespace BelbeZa.MotionBench.Connections.Presentation.Views
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Linq;
    using System.Windows.Forms;

    using AeroWizard;

    using BelbeZa.MotionBench.Connections.Applications;
    using BelbeZa.MotionBench.Connections.Applications.Services;
    using BelbeZa.MotionBench.Connections.Common;
    using BelbeZa.MotionBench.Connections.Domain;
    using BelbeZa.MotionBench.Connections.Gateways.Interfaces;
    using BelbeZa.MotionBench.Connections.Presentation.Controls;
    using BelbeZa.MotionBench.Connections.Properties;
    using BelbeZa.MotionBench.Foundation;

    using System.Net;
    using System.IO;
    using System.Globalization;

    /// <summary>
    /// The window's close box is suppressed through CreateParams, so the user leaves through the
    /// wizard's buttons rather than the title bar.
    /// </summary>
    internal class FirmwareWizard : Form
    {
        /// <summary>
        /// Supplies the monitored devices, removes the target device and runs the asynchronous
        /// update; the constructor rejects null.
        /// </summary>
        private ConnectionService connectionService;
        /// <summary>
        /// Answers gateway, gateway service and endpoint queries, some of them from worker threads.
        /// </summary>
        private IDiscoveryService discoveryService;

        private IContainer components;
        private WizardControl wizardControl1;
        private WizardPage wizardPage2;
        /// <summary>
        /// Holds new devices followed by monitored devices on the selected gateway, rebuilt on each
        /// refresh.
        /// </summary>
        private ListBox listBoxDevices;
        private WizardPage wizardPage3;
        private Button buttonBrowse;
        private TextBox textBoxFilename;
        private WizardPage wizardPage4;
        private WizardPage wizardPage1;
        /// <summary>
        /// When checked and visible at commit, the selected gateway's name is stored as
        /// LastGateway; otherwise the stored name is cleared.
        /// </summary>
        private CheckBox checkBox1;
        /// <summary>
        /// Filled once by the page-one worker; the search runs again only while this list is empty.
        /// </summary>
        private ListBox listBoxGateways;
        private Label labelFilenameValid;
        private Label labelProgressMessage;
        private ProgressBar progressBar1;
        /// <summary>
        /// Clicking it steps back to device selection; it is disabled when the device was
        /// preselected.
        /// </summary>
        private LinkLabel linkLabelDeviceName;
        private Label label2;
        private Label labelPleaseWaitWarning;
        private FlowLayoutPanel flowLayoutPanel1;
        private FlowLayoutPanel flowLayoutPanel2;
        private Label label1;
        /// <summary>
        /// Shows the selected gateway's name and steps back to the gateway page when clicked; it is
        /// disabled while a device search runs.
        /// </summary>
        private LinkLabel linkLabelGatewayName;
        private LinkLabel linkLabelRefresh;
        private Label labelNoDevices;
        private Label labelSearchingGateways;
        private LoadingCircle loadingCircleSearchingGateways;
        private Label labelSearchingDevices;
        private LoadingCircle loadingCircleSearchingDevices;
        /// <summary>
        /// Starts with the warning icon and is switched to the error icon when an update fails.
        /// </summary>
        private PictureBox pictureBoxWarning;
        private Label labelPleaseWait;

        /// <summary>
        /// Constructor
        /// </summary>
        internal FirmwareWizard(ConnectionService connectionService, IDiscoveryService discoveryService)
        {
            if (connectionService == null)
            {
                throw new ArgumentNullException("connectionService");
            }

            this.connectionService = connectionService;
            this.discoveryService = discoveryService;
            // All three preselection properties start null; callers set them after construction
            // and before the wizard shows its first page.
            this.PreselectedDevice = null;
            this.PreselectedGateway = null;
            this.PreselectedDevices = null;

            this.InitializeComponent();
            // Set after InitializeComponent because the picture box exists only from then on.
            this.pictureBoxWarning.Image = SystemIcons.Warning.ToBitmap();
        }

        #region Public interface

        /// <summary>
        /// Gets or sets the device to update, skipping device selection
        /// </summary>
        public DeviceInformation PreselectedDevice { get; set; }

        /// <summary>
        /// Gets or sets the gateway to use, skipping gateway selection
        /// </summary>
        public GatewayInformation PreselectedGateway { get; set; }

        /// <summary>
        /// Gets or sets the list of devices to select from
        /// </summary>
        public IEnumerable<DeviceInformation> PreselectedDevices { get; set; }
        #endregion

        /// <summary>
        /// Gets the required creation parameters when form handle is created
        /// </summary>
        protected override CreateParams CreateParams
        {
            get
            {
                // disables the close button of the window
                CreateParams cp = base.CreateParams;
                // ORed into the existing class style so the base window styles are kept.
                cp.ClassStyle |= NativeMethods.CS_NOCLOSE;
                return cp;
            }
        }

        /// <summary>
        /// Gets the currently selected gateway in the wizard
        /// </summary>
        private GatewayInformation SelectedGateway
        {
            get
            {
                // Null when nothing is selected, because the "as" cast yields null for a missing
                // item.
                return this.listBoxGateways.SelectedItem as GatewayInformation;
            }
        }

        /// <summary>
        /// Gets the currently selected device in the wizard
        /// </summary>
        private DeviceInformation SelectedDevice
        {
            get
            {
                return this.listBoxDevices.SelectedItem as DeviceInformation;
            }
        }

        #region Event Handlers

        /// <summary>
        /// Event handler for pressing Help on a page dialog
        /// </summary>
        private void WizardPage_HelpClicked(object sender, EventArgs e)
        {
            // The sender is the wizard page raising HelpClicked; the tip is anchored to it at 10
            // pixels from the left and at the page's height, so it appears at its lower edge.
            var test = sender as Control;
            // Display a balloon tip
            BalloonToolTip toolTip = new BalloonToolTip(test);
            toolTip.Create();
            toolTip.icon = ToolTipIcon.Info;
            toolTip.strTitle = Resources.ToolTipHelpTitle;
            toolTip.StrText = Resources.ToolTipHelpText;
            toolTip.Show(new Point(10, test.Height));

            // Hide the balloon tip in 3 seconds
            System.Threading.Timer timer = null;
            // The timer is declared before it is assigned so the callback can capture it; due time
            // 3000 ms with an infinite period makes it fire once, and the callback disposes the
            // timer itself.
            timer = new System.Threading.Timer(
                (_) =>
                {
                    toolTip.Hide();
                    timer.Dispose();
                },
                new object(),
                3000,
                System.Threading.Timeout.Infinite);
        }

        /// <summary>
        /// Event handler for initializing the search for gateways.
        /// If a gateway has since been specified, skip the search step and go straight to the device selection step.
        /// If a saved gateway is available, skip the search step and go straight to the device selection step.
        /// Otherwise, search for the gateways and remember the user's last selected gateway (if any).
        /// </summary>
        private void WizardPage1_Initialize(object sender, WizardPageInitEventArgs ev)
        {
            // With a preselected device the gateway and device pages are skipped entirely; back is
            // disabled on the file page because no earlier choice exists to return to.
            if (this.PreselectedDevice != null)
            {
                this.wizardPage3.AllowBack = false;
                this.wizardControl1.NextPage(this.wizardPage3, true);
                return;
            }

            this.wizardControl1.NextButtonText = Resources.LabelNext;
            // The search runs only on the first visit; returning to this page keeps the earlier
            // results. Next stays disabled until a gateway is selected, which
            // ListBox1_SelectedIndexChanged re-enables.
            if (this.listBoxGateways.Items.Count == 0)
            {
                this.wizardPage1.AllowNext = false;
                this.labelSearchingGateways.Visible = true;
                this.loadingCircleSearchingGateways.Visible = true;
                this.loadingCircleSearchingGateways.Active = true;
                using (BackgroundWorker worker = new BackgroundWorker())
                {
                    worker.WorkerReportsProgress = false;
                    worker.WorkerSupportsCancellation = false;
                    worker.DoWork += delegate(object s, DoWorkEventArgs e)
                    {
                        // Runs on a worker thread and touches no controls; it keeps only gateways
                        // whose service list holds an IGatewayDownloadService, making one
                        // GetGatewayServices call per gateway. For example, three gateways of
                        // which one offers downloads give a one-item result.
                        var availableGateways = discoveryService.GetGateways();

                        var downloaderGateways = new List<GatewayInformation>();
                        foreach (var gateway in availableGateways)
                        {
                            if (this.discoveryService.GetGatewayServices(gateway.Name).Any(x => x is IGatewayDownloadService))
                            {
                                downloaderGateways.Add(gateway);
                            }
                        }
                        e.Result = downloaderGateways;
                    };
                    // Raised back on the UI thread, where the worker was started, so the list box
                    // may be filled here. When DoWork threw, e.Error is set and an empty array is
                    // used, so the list stays empty but the spinner still stops.
                    worker.RunWorkerCompleted += delegate(object s, RunWorkerCompletedEventArgs e)
                    {
                        foreach (var item in e.Error == null ? e.Result as IEnumerable<GatewayInformation> : new GatewayInformation[0])
                        {
                            this.listBoxGateways.Items.Add(item);
                        }

                        if (this.listBoxGateways.Items.Count > 0)
                        {
                            // Selecting the first item raises SelectedIndexChanged, which enables
                            // Next and shows the remember check box.
                            this.listBoxGateways.SelectedIndex = 0;
                        }

                        // the delegate is fired whether it is a success or not.
                        this.labelSearchingGateways.Visible = false;
                        this.loadingCircleSearchingGateways.Visible = false;
                        this.loadingCircleSearchingGateways.Active = false;

                        // A preselected gateway is honoured only together with PreselectedDevices,
                        // because page two then uses that list instead of searching; matching uses
                        // Equals, not the name.
                        if (this.PreselectedGateway != null && this.PreselectedDevices != null)
                        {
                            for (int i = 0; i < this.listBoxGateways.Items.Count; i++)
                            {
                                GatewayInformation iterator = this.listBoxGateways.Items[i] as GatewayInformation;
                                if (iterator != null && iterator.Equals(this.PreselectedGateway))
                                {
                                    // Returning here leaves the whole completion handler, so the
                                    // saved-gateway lookup below is skipped; with no match the
                                    // code falls through to that lookup.
                                    this.listBoxGateways.SelectedIndex = i;

                                    // if the user went back without making changes, it's already on the next page, so disregard.
                                    if (ev.PreviousPage != this.wizardPage2)
                                    {
                                        // go straight to device selection.
                                        this.wizardControl1.NextPage(this.wizardPage2, true);
                                        return;
                                    }
                                }
                            }
                        }
                        
                        // LastGateway is written by WizardPage1_Commit and matched against gateway
                        // names with ordinal string equality. If the saved name is not listed, the
                        // first gateway stays selected and the wizard waits on this page.
                        string lastGateway = Settings.Default.LastGateway;
                        // Reset first because the designer starts the box checked; it ends checked
                        // exactly when a saved name exists, even one that is not listed.
                        this.checkBox1.Checked = false;
                        if (!String.IsNullOrEmpty(lastGateway))
                        {
                            this.checkBox1.Checked = true;
                            for (int i = 0; i < this.listBoxGateways.Items.Count; i++)
                            {
                                GatewayInformation iterator = this.listBoxGateways.Items[i] as GatewayInformation;
                                if (iterator != null && lastGateway.Equals(iterator.Name))
                                {
                                    this.listBoxGateways.SelectedIndex = i;

                                    // if the user went back without making changes, it's already on the next page, so disregard.
                                    if (ev.PreviousPage != this.wizardPage2)
                                    {
                                        // go straight to device selection.
                                        this.wizardControl1.NextPage(this.wizardPage2, true);
                                        return;
                                    }
                                }
                            }
                        }
                    };

                    // Started only after both handlers are attached, so the completion cannot be
                    // missed.
                    worker.RunWorkerAsync();
                }
            }
        }

        /// <summary>
        /// Event handler for page confirmation on selecting a gateway
        /// Remember the selection if "always use this" is selected
        /// </summary>
        private void WizardPage1_Commit(object sender, WizardPageConfirmEventArgs e)
        {
            // The box is hidden when nothing is selected, which sends that case to the clearing
            // branch. The setting is saved on every commit, and an empty name makes the next run
            // stop on this page.
            if (this.checkBox1.Visible && this.checkBox1.Checked)
            {
                Settings.Default.LastGateway = this.SelectedGateway.Name;
                Settings.Default.Save();
            }
            else
            {
                Settings.Default.LastGateway = String.Empty;
                Settings.Default.Save();
            }
        }

        /// <summary>
        /// Event handler for selecting an item within the list of gateways
        /// </summary>
        private void ListBox1_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Next and the remember box follow the same rule: both are on exactly when a gateway
            // item is selected.
            this.wizardPage1.AllowNext = this.listBoxGateways.SelectedItem is GatewayInformation;
            this.checkBox1.Visible = this.SelectedGateway != null;
        }

        /// <summary>
        /// Event handler for initializing the selection of devices
        /// </summary>
        private void WizardPage2_Initialize(object sender, WizardPageInitEventArgs e)
        {
            // Next stays off until a device is chosen; SelectedGateway is set here because page
            // one allows Next only with a selection.
            this.wizardPage2.AllowNext = false;
            this.wizardControl1.NextButtonText = Resources.LabelNext;
            this.linkLabelGatewayName.Text = this.SelectedGateway.Name;

            // Without a preselected list a background search starts; otherwise the supplied
            // devices go straight into the completion handler as a worker result with no error and
            // no cancellation.
            if (this.PreselectedDevices == null)
            {
                this.RefreshDevices();
            }
            else
            {
                this.listBoxDevices.Items.Clear();
                this.RefreshDevices_Completed(this, new RunWorkerCompletedEventArgs(this.PreselectedDevices, null, false));
                // Cleared after use so a later visit to this page performs a real search.
                this.PreselectedDevices = null;
            }
        }

        /// <summary>
        /// Event handler for page confirmation on selecting a device
        /// </summary>
        private void WizardPage2_Commit(object sender, WizardPageConfirmEventArgs e)
        {
        }

        /// <summary>
        /// Event handler for link clicked to go back to the "Gateway" page.
        /// </summary>
        private void LinkLabelAdapterName_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // Back on page one the list is not empty, so no new search starts, and the automatic
            // jump is skipped because the previous page is this one.
            this.wizardControl1.PreviousPage();
        }

        /// <summary>
        /// Event handler for selecting an item within the list of devices
        /// </summary>
        private void ListBox2_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Next is enabled exactly when a DeviceInformation item is selected.
            this.wizardPage2.AllowNext = this.listBoxDevices.SelectedItem is DeviceInformation;
        }

        /// <summary>
        /// Event handler for refreshing the list of devices
        /// </summary>
        private void LinkLabelRefresh_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            RefreshDevices();
        }

        /// <summary>
        /// Refresh devices by invoking gateway cache, then get device information from gateway
        /// </summary>
        private void RefreshDevices()
        {
            // The list is emptied and the spinner shown before the worker starts;
            // RefreshDevices_Completed reverses every one of these UI changes.
            this.listBoxDevices.Items.Clear();
            this.labelSearchingDevices.Visible = true;
            this.loadingCircleSearchingDevices.Visible = true;
            this.loadingCircleSearchingDevices.Active = true;
            this.labelNoDevices.Visible = false;
            this.linkLabelRefresh.Visible = false;

            // prevent user from back tracking again so that it doesn't mess up query algorithm.
            this.wizardPage2.AllowBack = false;
            this.linkLabelGatewayName.Enabled = false;

            using (var worker = new BackgroundWorker())
            {
                worker.WorkerSupportsCancellation = false;
                worker.WorkerReportsProgress = false;
                worker.DoWork += this.RefreshDevices_Worker;
                worker.RunWorkerCompleted += this.RefreshDevices_Completed;
                // The gateway is read on the UI thread and passed as the worker argument, so the
                // worker never reads the list box.
                worker.RunWorkerAsync(this.SelectedGateway);
            }
        }

        /// <summary>
        /// Updates the list of monitored devices using specified gateway
        /// </summary>
        private void RefreshDevices_Worker(object sender, DoWorkEventArgs e)
        {
            // With no gateway argument, or null endpoints, e.Result stays null, and the completion
            // handler then adds only monitored devices.
            GatewayInformation gateway = e.Argument as GatewayInformation;
            if (gateway != null)
            {
                var queriedEndpoints = this.discoveryService.GetGatewayEndpoints(gateway.Name);
                if (queriedEndpoints != null)
                {
                    var newDevices = new List<DeviceInformation>();
                    foreach (DeviceEndPoint endpoint in queriedEndpoints)
                    {
                        // Endpoints already monitored are skipped here because the completion
                        // handler adds monitored devices separately, so each device appears once.
                        // SingleOrDefault throws when two monitored devices share the endpoint,
                        // and that exception arrives as e.Error.
                        DeviceInformation device = this.connectionService.MonitoredDevices.SingleOrDefault(x => x.EndPoint.Equals(endpoint)) as DeviceInformation;

                        if (device == null)
                        {
                            // create a new device and ping it to determine if it's really there.
                            if (endpoint.IPAddress.Equals(IPAddress.None))
                            {
                                device = new DeviceInformation(endpoint);
                            }
                            else if (!DiscoveryService.TryGetDeviceInformation(endpoint, out device))
                            {
                                continue;
                            }

                            // unknown devices won't have a name, so we create a name here.
                            if (String.IsNullOrEmpty(device.Name))
                            {
                                // The name is generated from base "Device" starting at 1, avoiding
                                // the names of monitored devices and of devices already created in
                                // this pass, so two unnamed devices found together get different
                                // names.
                                device.Name = this.connectionService.MonitoredDevices.Select(x => x.Name).Concat(newDevices.Select(x => x.Name)).GenerateUnique("Device", 1, false, false);
                            }

                            // add the device to the list
                            newDevices.Add(device);
                        }
                    }
                    e.Result = newDevices;
                }
            }
        }

        /// <summary>
        /// Updates the list of monitored devices using specified gateway
        /// </summary>
        private void RefreshDevices_Completed(object sender, RunWorkerCompletedEventArgs e)
        {
            // The worker may finish after the dialog has been closed and disposed, so no control
            // is touched then.
            if (this.IsDisposed)
            {
                return;
            }

            this.loadingCircleSearchingDevices.Active = false;
            this.loadingCircleSearchingDevices.Visible = false;
            this.labelSearchingDevices.Visible = false;
            this.wizardPage2.AllowBack = true;
            this.linkLabelGatewayName.Enabled = true;

            // On a worker error the new-device list is treated as missing and only monitored
            // devices are shown.
            var devices = e.Error == null ? e.Result as IEnumerable<DeviceInformation> : null;
            if (devices != null)
            {
                foreach (var newDevice in devices)
                {
                    this.listBoxDevices.Items.Add(newDevice);
                }
            }

            // Monitored devices are appended when their endpoint's gateway has the same name as
            // the selected gateway, with ordinal comparison.
            foreach (DeviceInformation device in this.connectionService.MonitoredDevices)
            {
                if (this.discoveryService.GetGatewayOfEndPoint(device.EndPoint).Name.Equals(this.SelectedGateway.Name))
                {
                    this.listBoxDevices.Items.Add(device);
                }
            }

            // A single entry is selected automatically, which enables Next; with two or more the
            // user must choose.
            if (this.listBoxDevices.Items.Count == 1)
            {
                this.listBoxDevices.SetSelected(0, true);
            }

            // The no-devices label and the refresh link appear together, only when the list is
            // empty.
            this.labelNoDevices.Visible = this.linkLabelRefresh.Visible = (this.listBoxDevices.Items.Count == 0);
        }

        /// <summary>
        /// Initializes the update button and goes back to select a new file if cancel is selected.
        /// If a device is already specified, skip the device selection step.
        /// </summary>
        private void WizardPage3_Initialize(object sender, WizardPageInitEventArgs e)
        {
            // The Next button becomes the update button; a preselected device takes precedence
            // over the list selection for the displayed name.
            this.wizardControl1.NextButtonText = Resources.LabelUpdate;
            this.linkLabelDeviceName.Text = (this.PreselectedDevice ?? this.SelectedDevice).ToString();
            if (this.PreselectedDevice != null)
            {
                this.linkLabelDeviceName.Enabled = false;
            }
            // Clearing the text raises TextChanged only when it was not already empty, so
            // ValidateFile is also called directly to reset the page in both cases.
            this.textBoxFilename.Text = String.Empty;
            this.ValidateFile();
        }

        /// <summary>
        /// Confirms firmware selection page (should be disabled until file selected)
        /// </summary>
        private void WizardPage3_Commit(object sender, WizardPageConfirmEventArgs e)
        {
        }

        /// <summary>
        /// Event handler to show a "open file" dialog box to select a Firmware .upg file.
        /// </summary>
        private void ButtonBrowse_Click(object sender, EventArgs e)
        {
            using (var dialog = new OpenFileDialog())
            {
                dialog.Filter = Resources.FilterOpenFirmware;
                // Any result other than Cancel takes the file name; setting Text then triggers
                // validation through TextChanged.
                if (dialog.ShowDialog() != DialogResult.Cancel)
                {
                    this.textBoxFilename.Text = dialog.FileName;
                }
            }
        }

        /// <summary>
        /// Event handler for validating firmware file when a path is typed into the textbox
        /// </summary>
        private void TextBoxFilename_TextChanged(object sender, EventArgs e)
        {
            this.ValidateFile();
        }

        /// <summary>
        /// Event handler for the back link on the firmware selection page
        /// </summary>
        private void LinkLabelDeviceName_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            this.wizardControl1.PreviousPage();
        }

        /// <summary>
        /// Event handler for validating firmware using special key combination
        /// </summary>
        private void LabelFilenameValid_Click(object sender, EventArgs e)
        {
            // Only Alt held alone matches, since the comparison is exact; Alt+Shift does nothing.
            // This re-runs the check without editing the path, for example after the file on disk
            // changed.
            if (Control.ModifierKeys == Keys.Alt)
            {
                this.ValidateFile();
            }
        }

        /// <summary>
        /// Validates the firmware path selected in the wizard
        /// </summary>
        private void ValidateFile()
        {
            // Four outcomes: empty text hides the message; a missing file or a failed
            // FirmwareSignature check shows its own message; all three keep Next off. Only an
            // existing file with a valid signature enables it, and the signature check is reached
            // only for existing files.
            if (String.IsNullOrEmpty(this.textBoxFilename.Text))
            {
                this.labelFilenameValid.Visible = false;
                this.wizardPage3.AllowNext = false;
            }
            else if (!File.Exists(this.textBoxFilename.Text))
            {
                this.labelFilenameValid.Visible = true;
                this.labelFilenameValid.Text = Resources.LabelPleaseEnterValidFilePath;
                this.wizardPage3.AllowNext = false;
            }
            else if (!FirmwareSignature.Validate(this.textBoxFilename.Text))
            {
                this.labelFilenameValid.Visible = true;
                this.labelFilenameValid.Text = Resources.LabelUnrecognizedFileFormat;
                this.wizardPage3.AllowNext = false;
            }
            else
            {
                this.labelFilenameValid.Visible = false;
                this.wizardPage3.AllowNext = true;
            }
        }

        /// <summary>
        /// Event handler for starting the firmware update
        /// </summary>
        private void WizardPage4_Initialize(object sender, WizardPageInitEventArgs e)
        {
            // can't allow the user to cancel halfway through firmware update process. because he will.
            // must wait until update is at least complete to cancel or finish.
            this.wizardControl1.FinishButtonText = Resources.LabelCancel;
            // Next stays disabled until ConnectionService_UpdateComplete enables it; help text
            // stays empty unless the update fails.
            this.wizardPage4.AllowNext = false;
            this.wizardPage4.HelpText = String.Empty;

            // The same precedence as on the file page: the preselected device, otherwise the list
            // selection.
            DeviceInformation device = this.PreselectedDevice ?? this.SelectedDevice;

            // The device leaves monitoring before the update; the loop breaks right after
            // RemoveDevice so enumeration does not continue over the changed collection.
            foreach (var monitoredDevice in this.connectionService.MonitoredDevices)
            {
                if (device.Equals(monitoredDevice))
                {
                    this.connectionService.RemoveDevice(monitoredDevice);
                    break;
                }
            }

            // Handlers are attached before UpdateAsync so no early event is missed; they are
            // detached when the update completes.
            this.connectionService.UpdateProgressChanged += this.ConnectionService_UpdateProgressChanged;
            this.connectionService.UpdateCompleted += this.ConnectionService_UpdateComplete;
            this.connectionService.UpdateAsync(device, this.textBoxFilename.Text);
        }

        /// <summary>
        /// Event handler for progress changes when updating firmware
        /// </summary>
        private void ConnectionService_UpdateProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // Progress may arrive on another thread; Invoke re-enters this method on the UI thread
            // with the same arguments and waits for it.
            if (this.labelProgressMessage.InvokeRequired)
            {
                this.labelProgressMessage.Invoke(
                    new EventHandler<ProgressChangedEventArgs>(this.ConnectionService_UpdateProgressChanged),
                    new[] { sender, e });
            }
            else
            {
                var message = e.UserState as string;
                if (message != null)
                {
                    this.labelProgressMessage.Text = message;
                }

                // Clamped to the progress bar's 0 to 100 range: 120 shows as 100 and -5 as 0. A
                // non-string UserState leaves the message unchanged.
                this.progressBar1.Value = Math.Max(Math.Min(100, e.ProgressPercentage), 0);
            }
        }

        /// <summary>
        /// Event handler for firmware complete (success or failure)
        /// </summary>
        private void ConnectionService_UpdateComplete(object sender, AsyncCompletedResultEventArgs<UpdateResult> e)
        {
            // BeginInvoke posts the call to the UI thread and returns without waiting.
            if (this.labelProgressMessage.InvokeRequired)
            {
                this.labelProgressMessage.BeginInvoke(
                    new EventHandler<AsyncCompletedResultEventArgs<UpdateResult>>(this.ConnectionService_UpdateComplete),
                    new[] { sender, e });
            }
            else
            {
                // Enabling Next makes the finish button usable whatever the outcome.
                this.wizardPage4.AllowNext = true;

                // clean up
                this.progressBar1.Visible = false;
                this.labelProgressMessage.Visible = false;
                this.labelPleaseWait.Visible = false;
                // Detached so a later update on the shared service does not reach this form.
                this.connectionService.UpdateProgressChanged -= this.ConnectionService_UpdateProgressChanged;
                this.connectionService.UpdateCompleted -= this.ConnectionService_UpdateComplete;

                // On success the form closes at once; on failure it shows the error icon, the
                // result value in the message, troubleshooting help, and a Close button.
                if (e.Result == UpdateResult.Success)
                {
                    this.labelPleaseWaitWarning.Text = Resources.LabelUpdated;
                    this.wizardControl1.FinishButtonText = Resources.LabelFinish;
                    this.Close();
                }
                else
                {
                    this.pictureBoxWarning.Image = SystemIcons.Error.ToBitmap();
                    this.labelPleaseWaitWarning.Text =
                        String.Format(CultureInfo.CurrentCulture, Resources.LabelUpdateFailed, e.Result);
                    this.labelPleaseWaitWarning.Font = new Font(this.labelPleaseWaitWarning.Font, FontStyle.Regular);
                    this.wizardPage4.HelpText = Resources.LabelUpdateTroubleshoot;
                    this.wizardControl1.FinishButtonText = Resources.LabelClose;
                }
            }
        }
        #endregion

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // The designer components container is disposed with the form only during explicit
            // disposal.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(FirmwareWizard));
            this.wizardControl1 = new WizardControl();
            this.wizardPage1 = new WizardPage();
            this.labelSearchingGateways = new Label();
            this.loadingCircleSearchingGateways = new LoadingCircle();
            this.checkBox1 = new CheckBox();
            this.listBoxGateways = new ListBox();
            this.wizardPage2 = new WizardPage();
            this.loadingCircleSearchingDevices = new LoadingCircle();
            this.labelSearchingDevices = new Label();
            this.labelNoDevices = new Label();
            this.linkLabelRefresh = new LinkLabel();
            this.flowLayoutPanel2 = new FlowLayoutPanel();
            this.label1 = new Label();
            this.linkLabelGatewayName = new LinkLabel();
            this.listBoxDevices = new ListBox();
            this.wizardPage3 = new WizardPage();
            this.flowLayoutPanel1 = new FlowLayoutPanel();
            this.label2 = new Label();
            this.linkLabelDeviceName = new LinkLabel();
            this.labelFilenameValid = new Label();
            this.buttonBrowse = new Button();
            this.textBoxFilename = new TextBox();
            this.wizardPage4 = new WizardPage();
            this.pictureBoxWarning = new PictureBox();
            this.labelPleaseWaitWarning = new Label();
            this.labelProgressMessage = new Label();
            this.progressBar1 = new ProgressBar();
            this.labelPleaseWait = new Label();
            ((ISupportInitialize)this.wizardControl1).BeginInit();
            this.wizardPage1.SuspendLayout();
            this.wizardPage2.SuspendLayout();
            this.flowLayoutPanel2.SuspendLayout();
            this.wizardPage3.SuspendLayout();
            this.flowLayoutPanel1.SuspendLayout();
            this.wizardPage4.SuspendLayout();
            ((ISupportInitialize)this.pictureBoxWarning).BeginInit();
            this.SuspendLayout();

            // wizardControl1
            this.wizardControl1.Location = new Point(0, 0);
            this.wizardControl1.Name = "wizardControl1";
            this.wizardControl1.Pages.Add(this.wizardPage1);
            this.wizardControl1.Pages.Add(this.wizardPage2);
            this.wizardControl1.Pages.Add(this.wizardPage3);
            this.wizardControl1.Pages.Add(this.wizardPage4);
            this.wizardControl1.Size = new Size(547, 369);
            this.wizardControl1.TabIndex = 0;
            this.wizardControl1.Title = Resources.LabelUpdateDevice;
            this.wizardControl1.TitleIcon = (Icon)resources.GetObject("wizardControl1.TitleIcon");

            // wizardPage1
            this.wizardPage1.Controls.Add(this.labelSearchingGateways);
            this.wizardPage1.Controls.Add(this.loadingCircleSearchingGateways);
            this.wizardPage1.Controls.Add(this.checkBox1);
            this.wizardPage1.Controls.Add(this.listBoxGateways);
            this.wizardPage1.HelpText = Resources.LabelWhatIfGatewayNotListed;
            this.wizardPage1.Name = "wizardPage1";
            this.wizardPage1.Size = new Size(500, 214);
            this.wizardPage1.TabIndex = 3;
            this.wizardPage1.Text = Resources.LabelSelectGateway;
            this.wizardPage1.Commit += this.WizardPage1_Commit;
            this.wizardPage1.HelpClicked += this.WizardPage_HelpClicked;
            this.wizardPage1.Initialize += this.WizardPage1_Initialize;

            // labelSearchingGateways
            this.labelSearchingGateways.AutoSize = true;
            this.labelSearchingGateways.ForeColor = SystemColors.AppWorkspace;
            this.labelSearchingGateways.Location = new Point(165, 35);
            this.labelSearchingGateways.Name = "labelSearchingGateways";
            this.labelSearchingGateways.Size = new Size(138, 15);
            this.labelSearchingGateways.TabIndex = 9;
            this.labelSearchingGateways.Text = Resources.LabelSearchingForGateways;
            this.labelSearchingGateways.Visible = false;

            // loadingCircleSearchingGateways
            this.loadingCircleSearchingGateways.Active = false;
            this.loadingCircleSearchingGateways.Color = Color.DarkGray;
            this.loadingCircleSearchingGateways.InnerCircleRadius = 8;
            this.loadingCircleSearchingGateways.Location = new Point(218, 53);
            this.loadingCircleSearchingGateways.Name = "loadingCircleSearchingGateways";
            this.loadingCircleSearchingGateways.NumberSpoke = 24;
            this.loadingCircleSearchingGateways.OuterCircleRadius = 9;
            this.loadingCircleSearchingGateways.RotationSpeed = 100;
            this.loadingCircleSearchingGateways.Size = new Size(32, 32);
            this.loadingCircleSearchingGateways.SpokeThickness = 4;
            this.loadingCircleSearchingGateways.StylePreset = StylePreset.IE7;
            this.loadingCircleSearchingGateways.TabIndex = 10;
            this.loadingCircleSearchingGateways.Visible = false;

            // checkBox1
            this.checkBox1.AutoSize = true;
            this.checkBox1.Checked = true;
            this.checkBox1.CheckState = CheckState.Checked;
            this.checkBox1.Location = new Point(3, 140);
            this.checkBox1.Name = "checkBox1";
            this.checkBox1.Size = new Size(321, 19);
            this.checkBox1.TabIndex = 3;
            this.checkBox1.Text = Resources.LabelAlwaysUseThisGateway;
            this.checkBox1.UseVisualStyleBackColor = true;

            // listBoxGateways
            this.listBoxGateways.FormattingEnabled = true;
            this.listBoxGateways.ItemHeight = 15;
            this.listBoxGateways.Location = new Point(0, 0);
            this.listBoxGateways.Name = "listBoxGateways";
            this.listBoxGateways.Size = new Size(468, 109);
            this.listBoxGateways.TabIndex = 2;
            this.listBoxGateways.SelectedIndexChanged += this.ListBox1_SelectedIndexChanged;

            // wizardPage2
            this.wizardPage2.Controls.Add(this.loadingCircleSearchingDevices);
            this.wizardPage2.Controls.Add(this.labelSearchingDevices);
            this.wizardPage2.Controls.Add(this.labelNoDevices);
            this.wizardPage2.Controls.Add(this.linkLabelRefresh);
            this.wizardPage2.Controls.Add(this.flowLayoutPanel2);
            this.wizardPage2.Controls.Add(this.listBoxDevices);
            this.wizardPage2.HelpText = Resources.LabelWhatIfDeviceNotListed;
            this.wizardPage2.Name = "wizardPage2";
            this.wizardPage2.NextPage = this.wizardPage3;
            this.wizardPage2.Size = new Size(500, 214);
            this.wizardPage2.TabIndex = 0;
            this.wizardPage2.Text = Resources.LabelSelectDeviceToUpdate;
            this.wizardPage2.Commit += this.WizardPage2_Commit;
            this.wizardPage2.HelpClicked += this.WizardPage_HelpClicked;
            this.wizardPage2.Initialize += this.WizardPage2_Initialize;

            // loadingCircleSearchingDevices
            this.loadingCircleSearchingDevices.Active = false;
            this.loadingCircleSearchingDevices.Color = Color.DarkGray;
            this.loadingCircleSearchingDevices.InnerCircleRadius = 8;
            this.loadingCircleSearchingDevices.Location = new Point(218, 53);
            this.loadingCircleSearchingDevices.Name = "loadingCircleSearchingDevices";
            this.loadingCircleSearchingDevices.NumberSpoke = 24;
            this.loadingCircleSearchingDevices.OuterCircleRadius = 9;
            this.loadingCircleSearchingDevices.RotationSpeed = 100;
            this.loadingCircleSearchingDevices.Size = new Size(32, 32);
            this.loadingCircleSearchingDevices.SpokeThickness = 4;
            this.loadingCircleSearchingDevices.StylePreset = StylePreset.IE7;
            this.loadingCircleSearchingDevices.TabIndex = 16;
            this.loadingCircleSearchingDevices.Visible = false;

            // labelSearchingDevices
            this.labelSearchingDevices.AutoSize = true;
            this.labelSearchingDevices.ForeColor = SystemColors.AppWorkspace;
            this.labelSearchingDevices.Location = new Point(170, 35);
            this.labelSearchingDevices.Name = "labelSearchingDevices";
            this.labelSearchingDevices.Size = new Size(128, 15);
            this.labelSearchingDevices.TabIndex = 15;
            this.labelSearchingDevices.Text = Resources.LabelSearchingForDevices;
            this.labelSearchingDevices.Visible = false;

            // labelNoDevices
            this.labelNoDevices.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.labelNoDevices.BackColor = SystemColors.ControlLightLight;
            this.labelNoDevices.ForeColor = SystemColors.AppWorkspace;
            this.labelNoDevices.Location = new Point(68, 16);
            this.labelNoDevices.Name = "labelNoDevices";
            this.labelNoDevices.Size = new Size(333, 52);
            this.labelNoDevices.TabIndex = 13;
            this.labelNoDevices.Text = Resources.LabelNoDevicesFound;
            this.labelNoDevices.TextAlign = ContentAlignment.MiddleCenter;
            this.labelNoDevices.Visible = false;

            // linkLabelRefresh
            this.linkLabelRefresh.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.linkLabelRefresh.BackColor = SystemColors.ControlLightLight;
            this.linkLabelRefresh.Location = new Point(71, 68);
            this.linkLabelRefresh.Margin = new Padding(0);
            this.linkLabelRefresh.Name = "linkLabelRefresh";
            this.linkLabelRefresh.Size = new Size(330, 19);
            this.linkLabelRefresh.TabIndex = 11;
            this.linkLabelRefresh.TabStop = true;
            this.linkLabelRefresh.Text = Resources.LabelRefresh;
            this.linkLabelRefresh.TextAlign = ContentAlignment.MiddleCenter;
            this.linkLabelRefresh.Visible = false;
            this.linkLabelRefresh.LinkClicked += this.LinkLabelRefresh_LinkClicked;

            // flowLayoutPanel2
            this.flowLayoutPanel2.Controls.Add(this.label1);
            this.flowLayoutPanel2.Controls.Add(this.linkLabelGatewayName);
            this.flowLayoutPanel2.Location = new Point(3, 130);
            this.flowLayoutPanel2.Name = "flowLayoutPanel2";
            this.flowLayoutPanel2.Size = new Size(363, 54);
            this.flowLayoutPanel2.TabIndex = 8;

            // label1
            this.label1.AutoSize = true;
            this.label1.Location = new Point(0, 0);
            this.label1.Margin = new Padding(0);
            this.label1.Name = "label1";
            this.label1.Size = new Size(112, 15);
            this.label1.TabIndex = 1;
            this.label1.Text = Resources.LabelShowingDevicesOn;

            // linkLabelGatewayName
            this.linkLabelGatewayName.AutoSize = true;
            this.linkLabelGatewayName.LinkBehavior = LinkBehavior.HoverUnderline;
            this.linkLabelGatewayName.Location = new Point(112, 0);
            this.linkLabelGatewayName.Margin = new Padding(0);
            this.linkLabelGatewayName.Name = "linkLabelGatewayName";
            this.linkLabelGatewayName.Size = new Size(0, 15);
            this.linkLabelGatewayName.TabIndex = 1;
            this.linkLabelGatewayName.TabStop = true;
            this.linkLabelGatewayName.LinkClicked += this.LinkLabelAdapterName_LinkClicked;

            // listBoxDevices
            this.listBoxDevices.BackColor = SystemColors.ControlLightLight;
            this.listBoxDevices.FormattingEnabled = true;
            this.listBoxDevices.ItemHeight = 15;
            this.listBoxDevices.Location = new Point(0, 0);
            this.listBoxDevices.Name = "listBoxDevices";
            this.listBoxDevices.Size = new Size(468, 109);
            this.listBoxDevices.TabIndex = 3;
            this.listBoxDevices.SelectedIndexChanged += this.ListBox2_SelectedIndexChanged;

            // wizardPage3
            this.wizardPage3.Controls.Add(this.flowLayoutPanel1);
            this.wizardPage3.Controls.Add(this.labelFilenameValid);
            this.wizardPage3.Controls.Add(this.buttonBrowse);
            this.wizardPage3.Controls.Add(this.textBoxFilename);
            this.wizardPage3.HelpText = "Where can I find firmware?";
            this.wizardPage3.Name = "wizardPage3";
            this.wizardPage3.Size = new Size(500, 214);
            this.wizardPage3.TabIndex = 1;
            this.wizardPage3.Text = Resources.LabelLocateFirmwareFile;
            this.wizardPage3.Commit += this.WizardPage3_Commit;
            this.wizardPage3.HelpClicked += this.WizardPage_HelpClicked;
            this.wizardPage3.Initialize += this.WizardPage3_Initialize;

            // flowLayoutPanel1
            this.flowLayoutPanel1.Controls.Add(this.label2);
            this.flowLayoutPanel1.Controls.Add(this.linkLabelDeviceName);
            this.flowLayoutPanel1.Location = new Point(0, 3);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Size = new Size(454, 55);
            this.flowLayoutPanel1.TabIndex = 1;

            // label2
            this.label2.AutoSize = true;
            this.label2.Location = new Point(0, 0);
            this.label2.Margin = new Padding(0);
            this.label2.Name = "label2";
            this.label2.Size = new Size(255, 15);
            this.label2.TabIndex = 8;
            this.label2.Text = Resources.LabelSpecifyFirmwareToBeAppliedTo;

            // linkLabelDeviceName
            this.linkLabelDeviceName.AutoEllipsis = true;
            this.linkLabelDeviceName.AutoSize = true;
            this.linkLabelDeviceName.LinkBehavior = LinkBehavior.HoverUnderline;
            this.linkLabelDeviceName.Location = new Point(255, 0);
            this.linkLabelDeviceName.Margin = new Padding(0);
            this.linkLabelDeviceName.Name = "linkLabelDeviceName";
            this.linkLabelDeviceName.Size = new Size(0, 15);
            this.linkLabelDeviceName.TabIndex = 7;
            this.linkLabelDeviceName.TabStop = true;
            this.linkLabelDeviceName.LinkClicked += this.LinkLabelDeviceName_LinkClicked;

            // labelFilenameValid
            this.labelFilenameValid.AutoSize = true;
            this.labelFilenameValid.ForeColor = Color.Red;
            this.labelFilenameValid.Location = new Point(3, 97);
            this.labelFilenameValid.Name = "labelFilenameValid";
            this.labelFilenameValid.Size = new Size(250, 15);
            this.labelFilenameValid.TabIndex = 5;
            this.labelFilenameValid.Text = Resources.LabelUnrecognizedFileFormat;
            this.labelFilenameValid.Visible = false;
            this.labelFilenameValid.Click += this.LabelFilenameValid_Click;

            // buttonBrowse
            this.buttonBrowse.Location = new Point(384, 64);
            this.buttonBrowse.Name = "buttonBrowse";
            this.buttonBrowse.Size = new Size(70, 25);
            this.buttonBrowse.TabIndex = 3;
            this.buttonBrowse.Text = Resources.LabelBrowse;
            this.buttonBrowse.UseVisualStyleBackColor = true;
            this.buttonBrowse.Click += this.ButtonBrowse_Click;

            // textBoxFilename
            this.textBoxFilename.Location = new Point(3, 66);
            this.textBoxFilename.Name = "textBoxFilename";
            this.textBoxFilename.Size = new Size(375, 23);
            this.textBoxFilename.TabIndex = 2;
            this.textBoxFilename.TextChanged += this.TextBoxFilename_TextChanged;

            // wizardPage4
            this.wizardPage4.AllowBack = false;
            this.wizardPage4.Controls.Add(this.labelPleaseWait);
            this.wizardPage4.Controls.Add(this.pictureBoxWarning);
            this.wizardPage4.Controls.Add(this.labelPleaseWaitWarning);
            this.wizardPage4.Controls.Add(this.labelProgressMessage);
            this.wizardPage4.Controls.Add(this.progressBar1);
            this.wizardPage4.HelpText = "Troubleshoot update issues";
            this.wizardPage4.IsFinishPage = true;
            this.wizardPage4.Name = "wizardPage4";
            this.wizardPage4.ShowCancel = false;
            this.wizardPage4.Size = new Size(500, 214);
            this.wizardPage4.TabIndex = 2;
            this.wizardPage4.Text = Resources.LabelApplyingFirmware;
            this.wizardPage4.HelpClicked += this.WizardPage_HelpClicked;
            this.wizardPage4.Initialize += this.WizardPage4_Initialize;

            // pictureBoxWarning
            this.pictureBoxWarning.Location = new Point(0, 8);
            this.pictureBoxWarning.Name = "pictureBoxWarning";
            this.pictureBoxWarning.Size = new Size(32, 32);
            this.pictureBoxWarning.TabIndex = 5;
            this.pictureBoxWarning.TabStop = false;

            // labelPleaseWaitWarning
            this.labelPleaseWaitWarning.AutoSize = true;
            this.labelPleaseWaitWarning.Font = new Font("Segoe UI", 9F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.labelPleaseWaitWarning.Location = new Point(35, 8);
            this.labelPleaseWaitWarning.Name = "labelPleaseWaitWarning";
            this.labelPleaseWaitWarning.Size = new Size(220, 15);
            this.labelPleaseWaitWarning.TabIndex = 3;
            this.labelPleaseWaitWarning.Text = Resources.LabelFirmwarePleaseWaitWarning;

            // labelProgressMessage
            this.labelProgressMessage.AutoSize = true;
            this.labelProgressMessage.Location = new Point(35, 82);
            this.labelProgressMessage.Name = "labelProgressMessage";
            this.labelProgressMessage.Size = new Size(0, 15);
            this.labelProgressMessage.TabIndex = 1;

            // progressBar1
            this.progressBar1.Location = new Point(33, 100);
            this.progressBar1.Name = "progressBar1";
            this.progressBar1.Size = new Size(396, 30);
            this.progressBar1.TabIndex = 1;

            // labelPleaseWait
            this.labelPleaseWait.Location = new Point(35, 23);
            this.labelPleaseWait.Name = "labelPleaseWait";
            this.labelPleaseWait.Size = new Size(459, 43);
            this.labelPleaseWait.TabIndex = 7;
            this.labelPleaseWait.Text = Resources.LabelFirmwarePleaseWait;

            // FirmwareWizard
            this.AllowDrop = true;
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(547, 369);
            this.Controls.Add(this.wizardControl1);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.Name = "FirmwareWizard";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            ((ISupportInitialize)this.wizardControl1).EndInit();
            this.wizardPage1.ResumeLayout(false);
            this.wizardPage1.PerformLayout();
            this.wizardPage2.ResumeLayout(false);
            this.wizardPage2.PerformLayout();
            this.flowLayoutPanel2.ResumeLayout(false);
            this.flowLayoutPanel2.PerformLayout();
            this.wizardPage3.ResumeLayout(false);
            this.wizardPage3.PerformLayout();
            this.flowLayoutPanel1.ResumeLayout(false);
            this.flowLayoutPanel1.PerformLayout();
            this.wizardPage4.ResumeLayout(false);
            this.wizardPage4.PerformLayout();
            ((ISupportInitialize)this.pictureBoxWarning).EndInit();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
