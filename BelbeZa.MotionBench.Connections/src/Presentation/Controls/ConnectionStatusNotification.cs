namespace BelbeZa.MotionBench.Connections.Presentation.Controls
{
    using System;
    using System.Collections.Specialized;
    using System.ComponentModel;
    using System.Drawing;
    using System.Globalization;
    using System.Linq;
    using System.Windows.Forms;
    using BelbeZa.MotionBench.Connections.Applications.Services;
    using BelbeZa.MotionBench.Connections.Domain;
    using BelbeZa.MotionBench.Connections.Properties;

    /// <summary>
    /// The status-bar item: how many of the monitored devices are online. A click opens the
    /// connection status through the service's details command.
    /// </summary>
    internal class ConnectionStatusNotification : Label
    {
        private readonly ConnectionService connectionService;

        public ConnectionStatusNotification(ConnectionService connectionService)
        {
            this.connectionService = connectionService ?? throw new ArgumentNullException("connectionService");
            this.AutoSize = true;
            this.Image = Resources.driveStatus16;
            this.ImageAlign = ContentAlignment.MiddleLeft;
            this.TextAlign = ContentAlignment.MiddleRight;
            this.Padding = new Padding(18, 0, 0, 0);
            this.BackColor = Color.Transparent;

            ((INotifyCollectionChanged)this.connectionService.MonitoredDevices).CollectionChanged += this.MonitoredDevices_CollectionChanged;
            foreach (var device in this.connectionService.MonitoredDevices)
            {
                device.PropertyChanged += this.Device_PropertyChanged;
            }
            this.UpdateText();
        }

        protected override void OnClick(EventArgs e)
        {
            base.OnClick(e);
            this.connectionService.DetailsCommand?.Execute(null);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                ((INotifyCollectionChanged)this.connectionService.MonitoredDevices).CollectionChanged -= this.MonitoredDevices_CollectionChanged;
                foreach (var device in this.connectionService.MonitoredDevices)
                {
                    device.PropertyChanged -= this.Device_PropertyChanged;
                }
            }
            base.Dispose(disposing);
        }

        private void MonitoredDevices_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            foreach (IMonitoredDevice device in e.OldItems ?? new IMonitoredDevice[0])
            {
                device.PropertyChanged -= this.Device_PropertyChanged;
            }
            foreach (IMonitoredDevice device in e.NewItems ?? new IMonitoredDevice[0])
            {
                device.PropertyChanged += this.Device_PropertyChanged;
            }
            this.UpdateText();
        }

        private void Device_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "IsOnline")
            {
                this.UpdateText();
            }
        }

        /// <summary>
        /// Device states change on the monitor's thread, so the text is set on the control's.
        /// </summary>
        private void UpdateText()
        {
            if (this.IsDisposed)
            {
                return;
            }
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new Action(this.UpdateText));
                return;
            }

            var devices = this.connectionService.MonitoredDevices.ToList();
            this.Text = devices.Count == 0
                ? Resources.LabelNoDevicesConnected
                : string.Format(CultureInfo.CurrentCulture, Resources.LabelDevicesOnline, devices.Count(x => x.IsOnline), devices.Count);
        }
    }
}
