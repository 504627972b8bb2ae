/*
 * Keeps a list of devices behind a read-only view and tracks at most one active device. Changing
 * the active device deactivates the old one before activating the new one. Removing a device first
 * clears its active status, then drops it from the list and disposes it. The class is exported
 * under both the interface and its own type.
 */
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using BelbeZa.MotionBench.Devices.Domain;
using BelbeZa.MotionBench.Foundation;

namespace BelbeZa.MotionBench.Devices.Applications.Services
{
    [Export(typeof(IDeviceService))]
    [Export]
    class DeviceService : DataModel, IDeviceService
    {
        private ObservableCollection<Device> devices;
        /// <summary>
        /// Wraps the same collection, so callers see every change but can only add or remove
        /// through AddDevice and RemoveDevice.
        /// </summary>
        private ReadOnlyObservableCollection<Device> readOnlyDevices;
        private Device activeDevice;

        public DeviceService()
        {
            this.devices = new ObservableCollection<Device>();
            this.readOnlyDevices = new ReadOnlyObservableCollection<Device>(this.devices);
        }

        public ReadOnlyObservableCollection<Device> Devices
        {
            get { return this.readOnlyDevices; }
        }

        public Device ActiveDevice
        {
            get { return this.activeDevice; }
            set
            {
                // Assigning the current value again does nothing: no Deactivate, Activate or
                // notification. Null is allowed and clears the active device.
                if (this.activeDevice != value)
                {
                    // ensure the active device is in the collection of devices
                    if (value != null && !this.devices.Contains(value))
                        throw new System.ArgumentException("value is not an item of the Devices collection.");

                    if (this.activeDevice != null)
                        this.activeDevice.Deactivate();

                    this.activeDevice = value;

                    if (this.activeDevice != null)
                        this.activeDevice.Activate();

                    this.RaisePropertyChanged("ActiveDevice");
                }
            }
        }

        public void AddDevice(Device device)
        {
            this.devices.Add(device);
            this.RaisePropertyChanged("Devices");
        }

        public void RemoveDevice(Device device)
        {
            // Clearing through the setter deactivates the device before it is disposed below.
            if (this.ActiveDevice == device)
                this.ActiveDevice = null;

            this.devices.Remove(device);
            this.RaisePropertyChanged("Devices");

            // Dispose runs whether or not the device was in the collection.
            device.Dispose();
        }

        public void RemoveAllDevices()
        {
            this.ActiveDevice = null;

            // Removal runs from the last index to the first because each RemoveDevice shrinks the
            // list; with three devices it removes indices 2, 1, then 0.
            for (int i = this.devices.Count; i > 0; i--)
            {
                this.RemoveDevice(this.devices[i - 1]);
            }
        }
    }
}
