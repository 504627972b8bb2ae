namespace BelbeZa.MotionBench.Devices.Applications.Controllers
{
    using System;
    using System.Collections.Specialized;
    using System.ComponentModel;
    using System.ComponentModel.Composition;
    using System.Linq;
    using BelbeZa.MotionBench.Connections.Applications.Services;
    using BelbeZa.MotionBench.Connections.Gateways.Interfaces;
    using BelbeZa.MotionBench.Devices.Applications.Services;
    using BelbeZa.MotionBench.Devices.Domain;
    using BelbeZa.MotionBench.Foundation;

    /// <summary>
    /// Implements the controller for accessing devices provided by 
    /// physical device service layer.
    /// </summary>
    [Export(typeof(IModuleController))]
    internal class DeviceAccessController : Controller, IModuleController
    {
        #region Fields

        /// <summary>
        /// The device service.
        /// </summary>
        private readonly IDeviceService deviceService;

        /// <summary>
        /// The discovery service.
        /// </summary>
        private readonly IDiscoveryService discoveryService;
        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="DeviceAccessController"/> class.
        /// </summary>
        /// <param name="deviceService">The device service.</param>
        /// <param name="discoveryService">The discovery service.</param>
        [ImportingConstructor]
        public DeviceAccessController(IDeviceService deviceService, IDiscoveryService discoveryService)
        {
            this.deviceService = deviceService;
            this.discoveryService = discoveryService;

            // A weak listener keeps the device collection from holding this controller alive
            // through its handler.
            this.AddWeakEventListener(this.deviceService.Devices, this.Device_CollectionChanged);
        }
        #endregion

        /// <summary>
        /// Initializes module.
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
            return;
        }

        /// <summary>
        /// Called when the module is about to be shutdown.
        /// </summary>
        public void Shutdown()
        {
            return;
        }

        /// <summary>
        /// Called when the collection of shared devices has been changed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="NotifyCollectionChangedEventArgs"/> instance containing the event data.</param>
        private void Device_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                // Single assumes the collection adds and removes one device per notification; a
                // batch change throws.
                var device = e.NewItems.Cast<Device>().Single();

                var cd = device as IControllable;
                if (cd != null)
                {
                    cd.ControlChanging += this.ControllableDevice_ControlChanging;
                    (device as Drive).WriteAccessChanged += this.Drive_WriteAccessChanged;
                }

                var gateway = this.discoveryService.GetGatewayOfEndPoint(device.EndPoint);

                IGatewayControlService controlService;
                // The gateway event is subscribed only when the newly added device is the first on
                // its gateway, so one gateway never gets two subscriptions from this controller.
                if (this.discoveryService.TryGetGatewayServiceOfEndPoint(device.EndPoint, out controlService) && this.deviceService.Devices.Count(x => gateway.Equals(this.discoveryService.GetGatewayOfEndPoint(x.EndPoint))) == 1)
                {
                    controlService.AccessControlChanged += this.GatewayControlService_AccessControlChanged;
                }
            }
            else if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                var device = e.OldItems.Cast<Device>().Single();
                var gateway = this.discoveryService.GetGatewayOfEndPoint(device.EndPoint);

                IGatewayControlService controlService;
                // Unsubscription happens only once the last device of that gateway has gone,
                // mirroring the single subscription made on add.
                if (this.discoveryService.TryGetGatewayServiceOfEndPoint(device.EndPoint, out controlService) && this.deviceService.Devices.Count(x => gateway.Equals(this.discoveryService.GetGatewayOfEndPoint(x.EndPoint))) == 0)
                {
                    controlService.AccessControlChanged -= this.GatewayControlService_AccessControlChanged;
                    (device as Drive).WriteAccessChanged -= this.Drive_WriteAccessChanged;
                }
            }
        }

        /// <summary>
        /// Called when the write access to the drive has been changed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="DriveWriteAccessChangeEventArgs"/> instance containing the event data.</param>
        private void Drive_WriteAccessChanged(object sender, DriveWriteAccessChangeEventArgs e)
        {
            var device = sender as Device;
            // When a drive's write access drops to None, the gateway is asked to set that end
            // point back to read-only.
            if (device != null && e.NewValue == DriveWriteAccess.None)
            {
                IGatewayControlService controlService;
                if (this.discoveryService.TryGetGatewayServiceOfEndPoint(device.EndPoint, out controlService))
                {
                    controlService.TrySetAccessControl(device.EndPoint, DeviceAccessControl.None);
                }
            }
        }

        /// <summary>
        /// Called when the control state of the controllable device has been changed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="ControlChangingEventArgs"/> instance containing the event data.</param>
        private void ControllableDevice_ControlChanging(object sender, ControlChangingEventArgs e)
        {
            var device = sender as Device;
            if (device != null)
            {
                var gateway = this.discoveryService.GetGatewayOfEndPoint(device.EndPoint);
                if (gateway == null)
                {
                    // A device with no known gateway cannot have its access changed, so the
                    // control change is cancelled.
                    e.Cancel = true;
                    return;
                }

                var setControlTo = e.NewValue ? DeviceAccessControl.Full : DeviceAccessControl.None;

                IGatewayControlService controlService;
                // Only gaining control asks the gateway first and cancels on refusal; giving up
                // control is never refused here.
                if (setControlTo == DeviceAccessControl.Full && this.discoveryService.TryGetGatewayServiceOfEndPoint(device.EndPoint, out controlService))
                {
                    if (!controlService.TrySetAccessControl(device.EndPoint, setControlTo))
                    {
                        e.Cancel = true;
                    }
                }
            }
        }

        /// <summary>
        /// Called when the gateway control has changed the access control.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="BelbeZa.MotionBench.Connections.Gateways.Interfaces.DeviceAccessControlChangedEventArgs"/> instance containing the event data.</param>
        private void GatewayControlService_AccessControlChanged(object sender, DeviceAccessControlChangedEventArgs e)
        {
            var controllableDevice = this.deviceService.Devices.SingleOrDefault(x => x.EndPoint.Equals(e.EndPoint)) as IControllable;
            if (controllableDevice != null)
            {
                // The handler is detached while control is changed from the gateway side so
                // TrySetControl does not ask the gateway again for a change it has just reported.
                controllableDevice.ControlChanging -= this.ControllableDevice_ControlChanging;
                var drive = controllableDevice as Drive;
                // The device follows the gateway only when it has full write access; otherwise its
                // control state is left as it is.
                if (drive != null && drive.WriteAccess == DriveWriteAccess.Full)
                {
                    controllableDevice.TrySetControl(e.NewValue == DeviceAccessControl.Full);
                }

                controllableDevice.ControlChanging += this.ControllableDevice_ControlChanging;
            }
        }
    }
}
