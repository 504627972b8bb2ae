namespace BelbeZa.MotionBench.Connections.Applications.Services
{
    using System;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.ComponentModel.Composition;
    using System.IO;
    using System.Linq;
    using System.Threading;
    using System.Windows.Input;
    using BelbeZa.MotionBench.Connections.Domain;
    using BelbeZa.MotionBench.Connections.Gateways.Interfaces;
    using BelbeZa.MotionBench.Foundation;
    using LORREVEX.RT;
    using Slf;

    /// <summary>
    /// Connects drives and keeps them as the monitored devices; every second each one is pinged
    /// to follow its online state. Holds the dialog commands that ConnectionController hands in,
    /// and updates a drive's firmware through the download service of its gateway.
    /// </summary>
    [Export]
    [Export(typeof(IConnectionService))]
    public class ConnectionService : IConnectionService, IDisposable
    {
        /// <summary>
        /// The comms profiles, one per field bus, lie in this folder beside the assembly.
        /// </summary>
        public const string ProfilesFolder = "Profiles";

        private const int MonitorPeriod = 1000;

        private readonly ObservableCollection<IMonitoredDevice> monitoredDevices = new ObservableCollection<IMonitoredDevice>();
        private readonly IDiscoveryService discoveryService;
        private readonly IPingProvider pingProvider;
        private readonly Timer monitor;
        private bool disposed;

        [ImportingConstructor]
        public ConnectionService(IDiscoveryService discoveryService, IPingProvider pingProvider)
        {
            this.discoveryService = discoveryService;
            this.pingProvider = pingProvider;
            MonitoredDevices = new ReadOnlyObservableCollection<IMonitoredDevice>(monitoredDevices);
            monitor = new Timer(x => Monitor(), null, MonitorPeriod, Timeout.Infinite);
        }

        public event EventHandler<ProgressChangedEventArgs> UpdateProgressChanged;

        public event EventHandler<AsyncCompletedResultEventArgs<UpdateResult>> UpdateCompleted;

        public ReadOnlyObservableCollection<IMonitoredDevice> MonitoredDevices { get; private set; }

        public ICommand AddCommand { get; set; }

        public ICommand UpdateCommand { get; set; }

        public ICommand DetailsCommand { get; set; }

        /// <summary>
        /// Connects the drive and adds it to the monitored devices; a drive that is monitored
        /// already is left as it is. Call on the thread that owns the views.
        /// </summary>
        public ConnectResult AddDevice(DeviceInformation device)
        {
            if (monitoredDevices.Contains(device))
            {
                return ConnectResult.Success;
            }

            var result = Connect(device);
            if (result == ConnectResult.Success)
            {
                device.IsOnline = true;
                monitoredDevices.Add(device);
            }
            return result;
        }

        /// <summary>
        /// Removes the device from the monitored devices and disconnects it.
        /// </summary>
        public void RemoveDevice(IMonitoredDevice device)
        {
            if (monitoredDevices.Remove(device))
            {
                device.Dispose();
            }
        }

        /// <summary>
        /// Removes the devices one by one, so each removal is notified on its own.
        /// </summary>
        public void RemoveAllDevices()
        {
            while (monitoredDevices.Count > 0)
            {
                RemoveDevice(monitoredDevices[monitoredDevices.Count - 1]);
            }
        }

        /// <summary>
        /// Keeps the firmware package in the firmware cache, so the drive's new description is
        /// found when it is connected again, and downloads the package's firmware image (.efw)
        /// to the drive through the download service of its gateway. On success the drive is
        /// connected again with its new firmware. Progress and completion are raised on the thread
        /// that called.
        /// </summary>
        public void UpdateAsync(DeviceInformation device, string fileName)
        {
            IGatewayDownloadService downloadService;
            if (!discoveryService.TryGetGatewayServiceOfEndPoint(device.EndPoint, out downloadService))
            {
                OnUpdateCompleted(UpdateResult.ErrorDownload);
                return;
            }

            FirmwareCache.Add(fileName);

            string image;
            if (!ZipFileExtensions.TryExtractEntryByExtension(fileName, "efw", out image))
            {
                OnUpdateCompleted(UpdateResult.ErrorExtractEfw);
                return;
            }

            EventHandler<ProgressChangedEventArgs> progressChanged = (s, e) => UpdateProgressChanged?.Invoke(this, e);
            EventHandler<AsyncCompletedEventArgs> completed = null;
            completed = (s, e) =>
            {
                downloadService.DownloadProgressChanged -= progressChanged;
                downloadService.DownloadCompleted -= completed;
                File.Delete(image);
                // The gateway passes whether the download succeeded as the user state.
                var result = e.Error == null && !e.Cancelled && (e.UserState as bool?) != false ? UpdateResult.Success : UpdateResult.ErrorDownload;
                if (result == UpdateResult.Success)
                {
                    Reconnect(device);
                }
                OnUpdateCompleted(result);
            };
            downloadService.DownloadProgressChanged += progressChanged;
            downloadService.DownloadCompleted += completed;
            downloadService.DownloadAsync(new DownloadUnit(device.EndPoint, image));
        }

        public void Dispose()
        {
            lock (monitor)
            {
                if (disposed)
                {
                    return;
                }
                disposed = true;
                monitor.Dispose();
            }

            foreach (var device in monitoredDevices.ToList())
            {
                device.Dispose();
            }
        }

        /// <summary>
        /// The comms profile for the field bus of the product, or null for a product of neither
        /// bus.
        /// </summary>
        internal static string GetCommsProfile(ProductCode productCode)
        {
            string profile;
            if (productCode.HasSoeFieldBus())
            {
                profile = "SoECommsProfile.xml";
            }
            else if (productCode.HasCoeFieldBus())
            {
                profile = "CoECommsProfile.xml";
            }
            else
            {
                return null;
            }
            return Path.Combine(Path.GetDirectoryName(typeof(ConnectionService).Assembly.Location), ProfilesFolder, profile);
        }

        /// <summary>
        /// Builds the drive's runtime device from the description in its firmware package, which
        /// the firmware cache finds by the signature read off the drive, and connects it at the
        /// drive's endpoint.
        /// </summary>
        private static ConnectResult Connect(DeviceInformation device)
        {
            string profile = GetCommsProfile(device.ProductCode);
            if (profile == null)
            {
                return ConnectResult.ErrorUnknownDevice;
            }
            if (!File.Exists(profile))
            {
                return ConnectResult.ErrorProfile;
            }

            string package = FirmwareCache.Get(device.FirmwareSignature);
            if (package == null)
            {
                return ConnectResult.ErrorSignature;
            }

            string description;
            if (!ZipFileExtensions.TryExtractEntryByExtension(package, "enc", out description))
            {
                return ConnectResult.ErrorExtractEnc;
            }

            try
            {
                LORREVEX_RTDevice baseDevice;
                try
                {
                    baseDevice = LORREVEX_RTDevice.Load(description, profile);
                }
                catch (Exception ex)
                {
                    LoggerService.GetLogger().Error(ex);
                    return ConnectResult.ErrorParameter;
                }

                if (!string.IsNullOrEmpty(device.Name))
                {
                    baseDevice.Name = device.Name;
                }
                // The drives take several reads or writes in one XCP frame.
                baseDevice.MultiFrameXCPEnabled = true;
                try
                {
                    baseDevice.Connect(device.EndPoint.IPAddress);
                }
                catch (LORREVEX_RTException ex)
                {
                    LoggerService.GetLogger().Error(ex);
                    return ConnectResult.ErrorXcp;
                }
                catch (System.Net.Sockets.SocketException ex)
                {
                    LoggerService.GetLogger().Error(ex);
                    return ConnectResult.ErrorXcp;
                }

                device.BaseDevice = baseDevice;
                return ConnectResult.Success;
            }
            finally
            {
                File.Delete(description);
            }
        }

        /// <summary>
        /// The updated drive is identified again, now by its new firmware, and connected under its
        /// name with the description of the package just cached.
        /// </summary>
        private void Reconnect(DeviceInformation device)
        {
            DeviceInformation updated;
            if (DiscoveryService.TryGetDeviceInformation(device.EndPoint, out updated))
            {
                updated.Name = device.Name;
                AddDevice(updated);
            }
        }

        private void OnUpdateCompleted(UpdateResult result)
        {
            UpdateCompleted?.Invoke(this, new AsyncCompletedResultEventArgs<UpdateResult>(result, null, false, null));
        }

        /// <summary>
        /// Pings each monitored device once (with one retry) and starts the next round a period
        /// after this one ends.
        /// </summary>
        private void Monitor()
        {
            foreach (var device in monitoredDevices.OfType<DeviceInformation>().ToList())
            {
                device.IsOnline = pingProvider.TryPing(device.EndPoint.IPAddress, 1);
            }

            lock (monitor)
            {
                if (!disposed)
                {
                    monitor.Change(MonitorPeriod, Timeout.Infinite);
                }
            }
        }
    }
}
