namespace BelbeZa.MotionBench.Connections.Presentation.Views
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Globalization;
    using System.Linq;
    using System.Net;
    using System.Windows.Forms;

    using AeroWizard;

    using BelbeZa.MotionBench.Connections.Applications.Services;
    using BelbeZa.MotionBench.Connections.Domain;
    using BelbeZa.MotionBench.Connections.Gateways.Interfaces;
    using BelbeZa.MotionBench.Connections.Presentation.Controls;
    using BelbeZa.MotionBench.Connections.Properties;
    using BelbeZa.MotionBench.Foundation;

    /// <summary>
    /// Three pages: a gateway, the drives behind it that are not monitored yet (those whose
    /// firmware the validation service refuses are listed with the reason and cannot be chosen),
    /// and the result of connecting each chosen drive. Back from the last page chooses again.
    /// </summary>
    internal class ConnectionWizard : Form
    {
        private readonly ConnectionService connectionService;
        private readonly IDiscoveryService discoveryService;
        private readonly IFirmwareValidationService firmwareValidationService;

        private WizardControl wizardControl1;
        private WizardPage wizardPage1;
        private WizardPage wizardPage2;
        private WizardPage wizardPage3;
        private ListBox listBoxGateways;
        private Label labelSearchingGateways;
        private LoadingCircle loadingCircleSearchingGateways;
        private CheckedListBox checkedListBoxDevices;
        private Label labelSearchingDevices;
        private LoadingCircle loadingCircleSearchingDevices;
        private Label labelNoDevices;
        private LinkLabel linkLabelRefresh;
        private ListBox listBoxResults;

        internal ConnectionWizard(ConnectionService connectionService, IDiscoveryService discoveryService, IFirmwareValidationService firmwareValidationService)
        {
            this.connectionService = connectionService ?? throw new ArgumentNullException("connectionService");
            this.discoveryService = discoveryService;
            this.firmwareValidationService = firmwareValidationService;

            this.InitializeComponent();
        }

        private GatewayInformation SelectedGateway
        {
            get { return this.listBoxGateways.SelectedItem as GatewayInformation; }
        }

        private IEnumerable<DeviceInformation> CheckedDevices
        {
            get { return this.checkedListBoxDevices.CheckedItems.OfType<DeviceInformation>(); }
        }

        /// <summary>
        /// Searches the gateways once; coming back to the page keeps the list.
        /// </summary>
        private void WizardPage1_Initialize(object sender, WizardPageInitEventArgs e)
        {
            this.wizardControl1.NextButtonText = Resources.LabelNext;
            this.wizardPage1.AllowNext = this.SelectedGateway != null;
            if (this.listBoxGateways.Items.Count > 0)
            {
                return;
            }

            this.labelSearchingGateways.Visible = true;
            this.loadingCircleSearchingGateways.Visible = true;
            this.loadingCircleSearchingGateways.Active = true;
            using (var worker = new BackgroundWorker())
            {
                worker.DoWork += (s, ev) => ev.Result = this.discoveryService.GetGateways().ToList();
                worker.RunWorkerCompleted += (s, ev) =>
                {
                    if (this.IsDisposed)
                    {
                        return;
                    }

                    this.labelSearchingGateways.Visible = false;
                    this.loadingCircleSearchingGateways.Visible = false;
                    this.loadingCircleSearchingGateways.Active = false;
                    foreach (var gateway in (IEnumerable<GatewayInformation>)ev.Result ?? Enumerable.Empty<GatewayInformation>())
                    {
                        this.listBoxGateways.Items.Add(gateway);
                    }
                    if (this.listBoxGateways.Items.Count > 0)
                    {
                        this.listBoxGateways.SelectedIndex = 0;
                    }
                };
                worker.RunWorkerAsync();
            }
        }

        private void ListBoxGateways_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.wizardPage1.AllowNext = this.SelectedGateway != null;
        }

        private void WizardPage2_Initialize(object sender, WizardPageInitEventArgs e)
        {
            this.wizardControl1.NextButtonText = Resources.LabelConnect;
            // Coming back from the results page keeps the list, less the drives now monitored.
            if (e.PreviousPage == this.wizardPage3)
            {
                foreach (var device in this.CheckedDevices.Where(x => this.connectionService.MonitoredDevices.Contains(x)).ToList())
                {
                    this.checkedListBoxDevices.Items.Remove(device);
                }
                this.UpdateDevicesPage();
                return;
            }
            this.RefreshDevices();
        }

        private void LinkLabelRefresh_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            this.RefreshDevices();
        }

        /// <summary>
        /// Asks the gateway for its drives and each drive for its identification, off the user
        /// interface thread.
        /// </summary>
        private void RefreshDevices()
        {
            this.checkedListBoxDevices.Items.Clear();
            this.labelNoDevices.Visible = this.linkLabelRefresh.Visible = false;
            this.labelSearchingDevices.Visible = true;
            this.loadingCircleSearchingDevices.Visible = true;
            this.loadingCircleSearchingDevices.Active = true;
            this.wizardPage2.AllowBack = false;
            this.wizardPage2.AllowNext = false;

            using (var worker = new BackgroundWorker())
            {
                worker.DoWork += this.RefreshDevices_Worker;
                worker.RunWorkerCompleted += this.RefreshDevices_Completed;
                worker.RunWorkerAsync(this.SelectedGateway);
            }
        }

        /// <summary>
        /// The result lists each drive found, or for a drive whose firmware is refused, the
        /// reason as text.
        /// </summary>
        private void RefreshDevices_Worker(object sender, DoWorkEventArgs e)
        {
            var items = new List<object>();
            var names = this.connectionService.MonitoredDevices.Select(x => x.Name).ToList();
            foreach (var endPoint in this.discoveryService.GetGatewayEndpoints(((GatewayInformation)e.Argument).Name))
            {
                DeviceInformation device;
                // Drives that do not answer have no address to connect to.
                if (endPoint.IPAddress.Equals(IPAddress.None)
                    || this.connectionService.MonitoredDevices.Any(x => x.EndPoint.Equals(endPoint))
                    || !DiscoveryService.TryGetDeviceInformation(endPoint, out device))
                {
                    continue;
                }

                if (string.IsNullOrEmpty(device.Name))
                {
                    device.Name = names.GenerateUnique("Device", 1, false, false);
                }
                names.Add(device.Name);

                var validation = this.firmwareValidationService.Validate(new DeviceValidationData
                {
                    ProductCode = device.ProductCode,
                    FirmwareVersion = device.FirmwareSignature.Version,
                    FirmwareVariant = device.FirmwareVariant,
                });
                if (validation == ValidationResult.Success)
                {
                    items.Add(device);
                }
                else
                {
                    items.Add(string.Format(CultureInfo.CurrentCulture, Resources.LabelDeviceMessage, device,
                        validation == ValidationResult.Unsupported ? Resources.LabelFirmwareUnsupported : validation.ErrorMessage));
                }
            }
            e.Result = items;
        }

        private void RefreshDevices_Completed(object sender, RunWorkerCompletedEventArgs e)
        {
            if (this.IsDisposed)
            {
                return;
            }

            this.labelSearchingDevices.Visible = false;
            this.loadingCircleSearchingDevices.Visible = false;
            this.loadingCircleSearchingDevices.Active = false;
            this.wizardPage2.AllowBack = true;
            if (e.Error == null)
            {
                foreach (var item in (IEnumerable<object>)e.Result)
                {
                    this.checkedListBoxDevices.Items.Add(item, false);
                }
            }
            this.UpdateDevicesPage();
        }

        private void UpdateDevicesPage()
        {
            this.labelNoDevices.Visible = this.linkLabelRefresh.Visible = this.checkedListBoxDevices.Items.Count == 0;
            this.wizardPage2.AllowNext = this.CheckedDevices.Any();
        }

        /// <summary>
        /// Only drives can be checked; the check state changes after this event.
        /// </summary>
        private void CheckedListBoxDevices_ItemCheck(object sender, ItemCheckEventArgs e)
        {
            if (!(this.checkedListBoxDevices.Items[e.Index] is DeviceInformation))
            {
                e.NewValue = CheckState.Unchecked;
            }
            this.BeginInvoke(new Action(this.UpdateDevicesPage));
        }

        /// <summary>
        /// Connects the chosen drives and lists how each ended.
        /// </summary>
        private void WizardPage3_Initialize(object sender, WizardPageInitEventArgs e)
        {
            this.wizardControl1.FinishButtonText = Resources.LabelFinish;
            this.listBoxResults.Items.Clear();
            this.Cursor = Cursors.WaitCursor;
            foreach (var device in this.CheckedDevices.ToList())
            {
                var result = this.connectionService.AddDevice(device);
                var message = result == ConnectResult.Success
                    ? Resources.LabelConnected
                    : Resources.ResourceManager.GetString("ConnectResult" + result, Resources.Culture) ?? result.ToString();
                this.listBoxResults.Items.Add(string.Format(CultureInfo.CurrentCulture, Resources.LabelDeviceMessage, device.Name, message));
            }
            this.Cursor = Cursors.Default;
        }

        private void InitializeComponent()
        {
            this.wizardControl1 = new WizardControl();
            this.wizardPage1 = new WizardPage();
            this.wizardPage2 = new WizardPage();
            this.wizardPage3 = new WizardPage();
            this.listBoxGateways = new ListBox();
            this.labelSearchingGateways = new Label();
            this.loadingCircleSearchingGateways = new LoadingCircle();
            this.checkedListBoxDevices = new CheckedListBox();
            this.labelSearchingDevices = new Label();
            this.loadingCircleSearchingDevices = new LoadingCircle();
            this.labelNoDevices = new Label();
            this.linkLabelRefresh = new LinkLabel();
            this.listBoxResults = new ListBox();
            ((ISupportInitialize)this.wizardControl1).BeginInit();
            this.wizardPage1.SuspendLayout();
            this.wizardPage2.SuspendLayout();
            this.wizardPage3.SuspendLayout();
            this.SuspendLayout();

            // wizardControl1
            this.wizardControl1.Location = new Point(0, 0);
            this.wizardControl1.Name = "wizardControl1";
            this.wizardControl1.Pages.Add(this.wizardPage1);
            this.wizardControl1.Pages.Add(this.wizardPage2);
            this.wizardControl1.Pages.Add(this.wizardPage3);
            this.wizardControl1.Size = new Size(547, 369);
            this.wizardControl1.TabIndex = 0;
            this.wizardControl1.Title = Resources.LabelAddDeviceShortcut;

            // wizardPage1
            this.wizardPage1.Controls.Add(this.labelSearchingGateways);
            this.wizardPage1.Controls.Add(this.loadingCircleSearchingGateways);
            this.wizardPage1.Controls.Add(this.listBoxGateways);
            this.wizardPage1.Name = "wizardPage1";
            this.wizardPage1.Text = Resources.LabelSelectGateway;
            this.wizardPage1.Initialize += this.WizardPage1_Initialize;

            // labelSearchingGateways
            this.labelSearchingGateways.AutoSize = true;
            this.labelSearchingGateways.ForeColor = SystemColors.AppWorkspace;
            this.labelSearchingGateways.Location = new Point(165, 35);
            this.labelSearchingGateways.Name = "labelSearchingGateways";
            this.labelSearchingGateways.Text = Resources.LabelSearchingForGateways;
            this.labelSearchingGateways.Visible = false;

            // loadingCircleSearchingGateways
            this.loadingCircleSearchingGateways.Color = Color.DarkGray;
            this.loadingCircleSearchingGateways.Location = new Point(218, 53);
            this.loadingCircleSearchingGateways.Name = "loadingCircleSearchingGateways";
            this.loadingCircleSearchingGateways.Size = new Size(32, 32);
            this.loadingCircleSearchingGateways.StylePreset = StylePreset.IE7;
            this.loadingCircleSearchingGateways.Visible = false;

            // listBoxGateways
            this.listBoxGateways.Location = new Point(0, 0);
            this.listBoxGateways.Name = "listBoxGateways";
            this.listBoxGateways.Size = new Size(468, 160);
            this.listBoxGateways.SelectedIndexChanged += this.ListBoxGateways_SelectedIndexChanged;

            // wizardPage2
            this.wizardPage2.Controls.Add(this.loadingCircleSearchingDevices);
            this.wizardPage2.Controls.Add(this.labelSearchingDevices);
            this.wizardPage2.Controls.Add(this.labelNoDevices);
            this.wizardPage2.Controls.Add(this.linkLabelRefresh);
            this.wizardPage2.Controls.Add(this.checkedListBoxDevices);
            this.wizardPage2.Name = "wizardPage2";
            this.wizardPage2.Text = Resources.LabelSelectDevicesToAdd;
            this.wizardPage2.Initialize += this.WizardPage2_Initialize;

            // loadingCircleSearchingDevices
            this.loadingCircleSearchingDevices.Color = Color.DarkGray;
            this.loadingCircleSearchingDevices.Location = new Point(218, 53);
            this.loadingCircleSearchingDevices.Name = "loadingCircleSearchingDevices";
            this.loadingCircleSearchingDevices.Size = new Size(32, 32);
            this.loadingCircleSearchingDevices.StylePreset = StylePreset.IE7;
            this.loadingCircleSearchingDevices.Visible = false;

            // labelSearchingDevices
            this.labelSearchingDevices.AutoSize = true;
            this.labelSearchingDevices.ForeColor = SystemColors.AppWorkspace;
            this.labelSearchingDevices.Location = new Point(170, 35);
            this.labelSearchingDevices.Name = "labelSearchingDevices";
            this.labelSearchingDevices.Text = Resources.LabelSearchingForDevices;
            this.labelSearchingDevices.Visible = false;

            // labelNoDevices
            this.labelNoDevices.ForeColor = SystemColors.AppWorkspace;
            this.labelNoDevices.Location = new Point(68, 16);
            this.labelNoDevices.Name = "labelNoDevices";
            this.labelNoDevices.Size = new Size(333, 52);
            this.labelNoDevices.Text = Resources.LabelNoDevicesFound;
            this.labelNoDevices.TextAlign = ContentAlignment.MiddleCenter;
            this.labelNoDevices.Visible = false;

            // linkLabelRefresh
            this.linkLabelRefresh.Location = new Point(71, 68);
            this.linkLabelRefresh.Name = "linkLabelRefresh";
            this.linkLabelRefresh.Size = new Size(330, 19);
            this.linkLabelRefresh.Text = Resources.LabelRefresh;
            this.linkLabelRefresh.TextAlign = ContentAlignment.MiddleCenter;
            this.linkLabelRefresh.Visible = false;
            this.linkLabelRefresh.LinkClicked += this.LinkLabelRefresh_LinkClicked;

            // checkedListBoxDevices
            this.checkedListBoxDevices.CheckOnClick = true;
            this.checkedListBoxDevices.Location = new Point(0, 0);
            this.checkedListBoxDevices.Name = "checkedListBoxDevices";
            this.checkedListBoxDevices.Size = new Size(468, 160);
            this.checkedListBoxDevices.ItemCheck += this.CheckedListBoxDevices_ItemCheck;

            // wizardPage3
            this.wizardPage3.Controls.Add(this.listBoxResults);
            this.wizardPage3.IsFinishPage = true;
            this.wizardPage3.Name = "wizardPage3";
            this.wizardPage3.Text = Resources.LabelConnectingDevices;
            this.wizardPage3.Initialize += this.WizardPage3_Initialize;

            // listBoxResults
            this.listBoxResults.Location = new Point(0, 0);
            this.listBoxResults.Name = "listBoxResults";
            this.listBoxResults.Size = new Size(468, 160);

            // ConnectionWizard
            this.ClientSize = new Size(547, 369);
            this.Controls.Add(this.wizardControl1);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ConnectionWizard";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = Resources.LabelAddDeviceShortcut;
            ((ISupportInitialize)this.wizardControl1).EndInit();
            this.wizardPage1.ResumeLayout(false);
            this.wizardPage1.PerformLayout();
            this.wizardPage2.ResumeLayout(false);
            this.wizardPage2.PerformLayout();
            this.wizardPage3.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
