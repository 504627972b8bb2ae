namespace BelbeZa.MotionBench.Connections.Presentation.Views
{
    using System;
    using System.Collections.Specialized;
    using System.Drawing;
    using System.Linq;
    using System.Windows.Forms;
    using BelbeZa.MotionBench.Connections.Applications.Services;
    using BelbeZa.MotionBench.Connections.Domain;
    using BelbeZa.MotionBench.Connections.Properties;

    /// <summary>
    /// Lists the monitored devices with their gateway, address, online state and how long they
    /// have been in it; a selected device can be removed, and more added through the wizard.
    /// </summary>
    internal class ConnectionStatusDialog : Form
    {
        private readonly ConnectionService connectionService;
        private readonly IDiscoveryService discoveryService;

        private ListView listViewDevices;
        private Button buttonAdd;
        private Button buttonRemove;
        private Button buttonClose;
        private Timer timerRefresh;

        internal ConnectionStatusDialog(ConnectionService connectionService, IDiscoveryService discoveryService)
        {
            this.connectionService = connectionService ?? throw new ArgumentNullException("connectionService");
            this.discoveryService = discoveryService;

            this.InitializeComponent();

            ((INotifyCollectionChanged)this.connectionService.MonitoredDevices).CollectionChanged += this.MonitoredDevices_CollectionChanged;
            this.FillDevices();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                ((INotifyCollectionChanged)this.connectionService.MonitoredDevices).CollectionChanged -= this.MonitoredDevices_CollectionChanged;
                this.timerRefresh.Dispose();
            }
            base.Dispose(disposing);
        }

        private void MonitoredDevices_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new Action(this.FillDevices));
            }
            else
            {
                this.FillDevices();
            }
        }

        /// <summary>
        /// One row per monitored device.
        /// </summary>
        private void FillDevices()
        {
            this.listViewDevices.BeginUpdate();
            this.listViewDevices.Items.Clear();
            foreach (var device in this.connectionService.MonitoredDevices)
            {
                var gateway = this.discoveryService.GetGatewayOfEndPoint(device.EndPoint);
                var item = new ListViewItem(device.Name) { Tag = device };
                item.SubItems.Add(gateway == null ? string.Empty : gateway.Name);
                item.SubItems.Add(device.EndPoint.IPAddress.ToString());
                item.SubItems.Add(string.Empty);
                item.SubItems.Add(string.Empty);
                this.listViewDevices.Items.Add(item);
            }
            this.RefreshStates();
            this.listViewDevices.EndUpdate();
            this.buttonRemove.Enabled = this.listViewDevices.SelectedItems.Count > 0;
        }

        /// <summary>
        /// Brings name, state and duration of each row up to date.
        /// </summary>
        private void RefreshStates()
        {
            foreach (ListViewItem item in this.listViewDevices.Items)
            {
                var device = (IMonitoredDevice)item.Tag;
                item.Text = device.Name;
                item.SubItems[3].Text = device.IsOnline ? Resources.LabelOnline : Resources.LabelOffline;
                item.SubItems[4].Text = TimeSpan.FromSeconds(Math.Floor(device.Duration.TotalSeconds)).ToString();
            }
        }

        private void ButtonAdd_Click(object sender, EventArgs e)
        {
            this.connectionService.AddCommand?.Execute(null);
        }

        private void ButtonRemove_Click(object sender, EventArgs e)
        {
            // Each removal refills the list, so the selection is taken first.
            foreach (var device in this.listViewDevices.SelectedItems.Cast<ListViewItem>().Select(x => (IMonitoredDevice)x.Tag).ToList())
            {
                this.connectionService.RemoveDevice(device);
            }
        }

        private void InitializeComponent()
        {
            this.listViewDevices = new ListView();
            this.buttonAdd = new Button();
            this.buttonRemove = new Button();
            this.buttonClose = new Button();
            this.timerRefresh = new Timer();
            this.SuspendLayout();

            // listViewDevices
            this.listViewDevices.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.listViewDevices.Columns.Add(Resources.ColumnName, 140);
            this.listViewDevices.Columns.Add(Resources.ColumnGateway, 140);
            this.listViewDevices.Columns.Add(Resources.ColumnAddress, 90);
            this.listViewDevices.Columns.Add(Resources.ColumnState, 60);
            this.listViewDevices.Columns.Add(Resources.ColumnDuration, 70);
            this.listViewDevices.FullRowSelect = true;
            this.listViewDevices.HideSelection = false;
            this.listViewDevices.Location = new Point(12, 12);
            this.listViewDevices.Name = "listViewDevices";
            this.listViewDevices.Size = new Size(520, 200);
            this.listViewDevices.TabIndex = 0;
            this.listViewDevices.View = View.Details;
            this.listViewDevices.SelectedIndexChanged += (s, e) => this.buttonRemove.Enabled = this.listViewDevices.SelectedItems.Count > 0;

            // buttonAdd
            this.buttonAdd.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.buttonAdd.Location = new Point(12, 224);
            this.buttonAdd.Name = "buttonAdd";
            this.buttonAdd.Size = new Size(100, 25);
            this.buttonAdd.TabIndex = 1;
            this.buttonAdd.Text = Resources.LabelAddDeviceShortcut;
            this.buttonAdd.Click += this.ButtonAdd_Click;

            // buttonRemove
            this.buttonRemove.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.buttonRemove.Enabled = false;
            this.buttonRemove.Location = new Point(118, 224);
            this.buttonRemove.Name = "buttonRemove";
            this.buttonRemove.Size = new Size(100, 25);
            this.buttonRemove.TabIndex = 2;
            this.buttonRemove.Text = Resources.LabelRemove;
            this.buttonRemove.Click += this.ButtonRemove_Click;

            // buttonClose
            this.buttonClose.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.buttonClose.DialogResult = DialogResult.Cancel;
            this.buttonClose.Location = new Point(432, 224);
            this.buttonClose.Name = "buttonClose";
            this.buttonClose.Size = new Size(100, 25);
            this.buttonClose.TabIndex = 3;
            this.buttonClose.Text = Resources.LabelClose;

            // timerRefresh: online state and duration change on the monitor's thread
            this.timerRefresh.Enabled = true;
            this.timerRefresh.Interval = 1000;
            this.timerRefresh.Tick += (s, e) => this.RefreshStates();

            // ConnectionStatusDialog
            this.AcceptButton = this.buttonClose;
            this.CancelButton = this.buttonClose;
            this.ClientSize = new Size(544, 261);
            this.Controls.Add(this.listViewDevices);
            this.Controls.Add(this.buttonAdd);
            this.Controls.Add(this.buttonRemove);
            this.Controls.Add(this.buttonClose);
            this.MinimizeBox = false;
            this.MaximizeBox = false;
            this.Name = "ConnectionStatusDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = Resources.LabelConnectionStatusShortcut;
            this.ResumeLayout(false);
        }
    }
}
