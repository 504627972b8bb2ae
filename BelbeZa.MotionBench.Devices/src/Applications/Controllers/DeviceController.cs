namespace BelbeZa.MotionBench.Devices.Applications.Controllers
{
    using System;
    using System.Collections.Generic;
    using System.Collections.Specialized;
    using System.ComponentModel;
    using System.ComponentModel.Composition;
    using System.Linq;
    using BelbeZa.MotionBench.Common.Applications.Services;
    using BelbeZa.MotionBench.Connections.Applications.Services;
    using BelbeZa.MotionBench.Connections.Domain;
    using BelbeZa.MotionBench.Devices.Applications.Services;
    using BelbeZa.MotionBench.Devices.Domain;
    using BelbeZa.MotionBench.Devices.Presentation.Controls;
    using BelbeZa.MotionBench.Foundation;
    using System.Windows.Forms;

    /// <summary>
    /// Implements the controller for accessing devices provided by 
    /// physical device service layer.
    /// </summary>
    [Export(typeof(IModuleController))]
    internal class DeviceController : Controller, IModuleController
    {
        #region Constants and statics

        /// <summary>
        /// Vendor ID of SGA.
        /// </summary>
        private static uint SgaVendorId = 16778501;

        #endregion

        #region Fields
        /// <summary>
        /// The device service.
        /// </summary>
        private readonly DeviceService deviceService;
        /// <summary>
        /// The device factory.
        /// </summary>
        private readonly IDeviceFactory deviceFactory;
        /// <summary>
        /// Connection service with knowledge about monitored connections.
        /// </summary>
        private readonly IConnectionService connectionService;
        /// <summary>
        /// The shell service is responsible for the UI display.
        /// </summary>
        private readonly IShellService shellService;
        /// <summary>
        /// The list of UI elements displayed in the shell.
        /// </summary>
        private List<ToolStripItem> shellItems = new List<ToolStripItem>();

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="DeviceController"/> class.
        /// </summary>
        /// <param name="deviceService">The device service.</param>
        /// <param name="deviceFactory">The device factory.</param>
        /// <param name="connectionService">The connection service.</param>
        /// <param name="shellService">The shell service.</param>
        [ImportingConstructor]
        public DeviceController(DeviceService deviceService, IDeviceFactory deviceFactory, IConnectionService connectionService, IShellService shellService)
        {
            this.deviceService = deviceService;
            this.deviceFactory = deviceFactory;
            this.connectionService = connectionService;
            this.shellService = shellService;

            // Weak listeners keep the connection and device services from holding this controller
            // alive.
            this.AddWeakEventListener(this.connectionService.MonitoredDevices, this.MonitoredDevice_CollectionChanged);
            this.AddWeakEventListener(this.deviceService, this.DeviceService_PropertyChanged);
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Initializes this instance.
        /// </summary>
        public void Run()
        {
            return;
        }

        /// <summary>
        /// Called when the module is about to be initialized.
        /// </summary>
        public void Initialize()
        {
            // Devices already being monitored before the collection events are listened to are
            // added here, since no Add notification will come for them.
            foreach (var monitoredDevice in this.connectionService.MonitoredDevices)
            {
                var device = this.deviceFactory.Get(monitoredDevice);
                this.deviceService.AddDevice(device);
            }
        }

        /// <summary>
        /// Called when the module is about to be shutdown.
        /// </summary>
        public void Shutdown()
        {
            this.deviceService.RemoveAllDevices();
        }
        #endregion

        #region Event handlers
        /// <summary>
        /// Called when the property in the device service has been changed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="PropertyChangedEventArgs"/> instance containing the event data.</param>
        private void DeviceService_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "ActiveDevice")
            {
                // The lock serialises rebuilding of the shell items so two active-device changes
                // do not leave strips of both devices.
                lock (this)
                {
                    // All strips of the previous active device are removed before any new ones are
                    // added, so the shell always shows strips of at most one drive.
                    if (this.shellItems.Count > 0)
                    {
                        foreach (var shellItem in this.shellItems)
                        {
                            this.shellService.RemoveItem(shellItem);
                            // The strips are this controller's own: disposed here, they leave the
                            // drive's events and are not finalized after the display has closed.
                            shellItem.Dispose();
                        }

                        this.shellItems.Clear();
                    }

                    if(this.deviceService.ActiveDevice != null)
                    {
                        var drv = this.deviceService.ActiveDevice as Drive;
                        if (drv != null)
                        {
                            ToolStripControlHost toolStripControlHost;
                            // Drives with this vendor id get only the status strip; the command
                            // strip is added for all other drives.
                            if (drv.VendorId != SgaVendorId)
                            {
                                var currentToolStripCommandHost = new ToolStripControlHost(new DriveCommandStrip(drv));
                                this.shellService.AddCommandItem(currentToolStripCommandHost);
                                // Every added item is recorded so the next change of active device
                                // can remove it.
                                this.shellItems.Add(currentToolStripCommandHost);
                            }

                            toolStripControlHost = new ToolStripControlHost(new DriveStatusStrip(drv));
                            this.shellService.AddStatusItem(toolStripControlHost);
                            this.shellItems.Add(toolStripControlHost);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Called when the connection service has change the collection of monitored devices.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="NotifyCollectionChangedEventArgs"/> instance containing the event data.</param>
        private void MonitoredDevice_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                // Single assumes one monitored device per notification; batch changes throw.
                var monitoredDevice = e.NewItems.Cast<IMonitoredDevice>().Single();
                var device = this.deviceFactory.Get(monitoredDevice);
                this.deviceService.AddDevice(device);
            }
            else if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                var monitoredDevice = e.OldItems.Cast<IMonitoredDevice>().Single();
                foreach (var device in this.deviceService.Devices)
                {
                    // The loop stops at the first match, so at most one device is removed per
                    // notification and removing from the collection while enumerating is avoided.
                    if (device.Equals(monitoredDevice))
                    {
                        this.deviceService.RemoveDevice(device);
                        break;
                    }
                }
            }
        }
        #endregion
    }
}
