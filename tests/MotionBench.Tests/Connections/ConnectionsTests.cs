using System;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.IO;
using System.Linq;
using System.Net;
using System.Windows.Forms;
using System.Windows.Input;
using AeroWizard;
using BelbeZa.MotionBench.Common.Applications.Services;
using BelbeZa.MotionBench.Connections.Applications.Services;
using BelbeZa.MotionBench.Connections.Domain;
using BelbeZa.MotionBench.Connections.Presentation.Controls;
using BelbeZa.MotionBench.Connections.Presentation.Views;
using BelbeZa.MotionBench.Foundation;
using DriveSimulator;
using MotionBench.Tests.Devices;
using Xunit;

namespace MotionBench.Tests.Connections
{
    /// <summary>
    /// The connection jobs as MEF composes the Connections module: the Standalone plug-in starts the stand-in
    /// EtherCAT master, whose slaves are the stand-in drives at 127.0.0.2 (SoE) and 127.0.0.3 (CoE).
    /// Test classes that start drives at these addresses join the collection, so they run one
    /// after the other.
    /// </summary>
    [Collection("Stand-in drives at 127.0.0.2 and 127.0.0.3")]
    public class ConnectionsTests
    {
        private const string Gateway = "Loopback (Standalone)";
        internal static readonly string Drives = Path.Combine(DriveBench.Root(), "stubs", "DriveSimulator", "Drives");

        [Fact]
        public void DiscoveryListsTheStandaloneGatewayAndIdentifiesItsDrives()
        {
            using (Drive("SoEDrive.xml", "127.0.0.2"))
            using (Drive("CoEDrive.xml", "127.0.0.3"))
            using (var container = Compose())
            {
                var discovery = container.GetExportedValue<IDiscoveryService>();
                Assert.Contains(Gateway, discovery.GetGateways().Select(x => x.Name));

                var devices = discovery.GetGatewayEndpoints(Gateway).Select(x =>
                {
                    DeviceInformation device;
                    Assert.True(DiscoveryService.TryGetDeviceInformation(x, out device));
                    return device;
                }).ToList();

                Assert.Equal(new[] { "127.0.0.2", "127.0.0.3" }, devices.Select(x => x.EndPoint.IPAddress.ToString()));
                Assert.Equal(new[] { "Stand-in SoE drive", "Stand-in CoE drive" }, devices.Select(x => x.Name));
                Assert.All(devices, x => Assert.Equal(0x0505, x.VendorId));
                Assert.Equal(new[] { 48, 23 }, devices.Select(x => (int)x.ProductCode));
                Assert.Equal(new[] { new Version(6, 3, 2), new Version(6, 2, 20) }, devices.Select(x => x.FirmwareSignature.Version));
                Assert.Equal(new[] { "SIM-SOE-0001", "SIM-COE-0001" }, devices.Select(x => x.SerialNumber));
            }
        }

        /// <summary>
        /// The wizard's pages take the gateway and both drives. The SoE drive, stopped before
        /// connecting, does not answer; the CoE drive's firmware is not in the firmware cache.
        /// Back on the drives page the restarted SoE drive connects and is monitored, online.
        /// </summary>
        [Fact]
        public void WizardConnectsChosenDrivesAndReportsTheOnesThatFail()
        {
            Cache("SoEDrive.xml");
            var soe = Drive("SoEDrive.xml", "127.0.0.2");
            using (Drive(UncachedCopy("CoEDrive.xml"), "127.0.0.3"))
            using (var container = Compose())
            {
                var connections = container.GetExportedValue<ConnectionService>();
                using (var wizard = new ConnectionWizard(connections, container.GetExportedValue<IDiscoveryService>(), container.GetExportedValue<IFirmwareValidationService>()))
                {
                    wizard.Show();
                    var pages = wizard.Controls.OfType<WizardControl>().Single();
                    var gateways = Find<ListBox>(wizard, "listBoxGateways");
                    DriveBench.Until(() => gateways.Items.Count > 0, 30000);
                    gateways.SelectedItem = gateways.Items.Cast<object>().Single(x => x.ToString() == Gateway);
                    pages.NextPage();

                    var drives = Find<CheckedListBox>(wizard, "checkedListBoxDevices");
                    DriveBench.Until(() => drives.Items.Count == 2, 30000);
                    drives.SetItemChecked(0, true);
                    drives.SetItemChecked(1, true);
                    soe.Dispose();
                    pages.NextPage();

                    var results = Find<ListBox>(wizard, "listBoxResults").Items.Cast<string>().ToList();
                    Assert.Equal(new[] { "Stand-in SoE drive: The device does not answer.", "Stand-in CoE drive: The firmware package of this firmware is not in the firmware cache." }, results);
                    Assert.Empty(connections.MonitoredDevices);

                    using (Drive("SoEDrive.xml", "127.0.0.2"))
                    {
                        pages.PreviousPage();
                        drives.SetItemChecked(1, false);
                        pages.NextPage();

                        Assert.Equal("Stand-in SoE drive: Connected", Find<ListBox>(wizard, "listBoxResults").Items.Cast<string>().Single());
                        var device = connections.MonitoredDevices.Single();
                        Assert.Equal(IPAddress.Parse("127.0.0.2"), device.EndPoint.IPAddress);
                        Assert.True(device.IsOnline);
                        Assert.True(device.BaseDevice.rtLink.IsConnected);
                    }
                }
            }
        }

        /// <summary>
        /// Both drives are added; the dialog lists them online, and removing one there takes it
        /// out of the monitored devices and the status-bar notification.
        /// </summary>
        [Fact]
        public void StatusDialogListsMonitoredDrivesAndRemovesOne()
        {
            Cache("SoEDrive.xml");
            Cache("CoEDrive.xml");
            using (Drive("SoEDrive.xml", "127.0.0.2"))
            using (Drive("CoEDrive.xml", "127.0.0.3"))
            using (var container = Compose())
            {
                container.GetExportedValue<IModuleController>().Initialize();
                var notification = (ConnectionStatusNotification)container.GetExportedValue<Shell>().StatusItems.OfType<ToolStripControlHost>().Single().Control;
                Assert.Equal("No devices", notification.Text);

                var discovery = container.GetExportedValue<IDiscoveryService>();
                var connections = container.GetExportedValue<ConnectionService>();
                discovery.GetGateways();
                foreach (var endPoint in discovery.GetGatewayEndpoints(Gateway))
                {
                    DeviceInformation device;
                    Assert.True(DiscoveryService.TryGetDeviceInformation(endPoint, out device));
                    Assert.Equal(ConnectResult.Success, connections.AddDevice(device));
                }
                Assert.Equal("2 of 2 devices online", notification.Text);

                using (var dialog = new ConnectionStatusDialog(connections, discovery))
                {
                    dialog.Show();
                    var rows = Find<ListView>(dialog, "listViewDevices").Items;
                    Assert.Equal(new[] { "Stand-in SoE drive|Loopback (Standalone)|127.0.0.2|Online", "Stand-in CoE drive|Loopback (Standalone)|127.0.0.3|Online" },
                        rows.Cast<ListViewItem>().Select(x => string.Join("|", x.SubItems.Cast<ListViewItem.ListViewSubItem>().Take(4).Select(s => s.Text))));

                    rows[0].Selected = true;
                    Find<Button>(dialog, "buttonRemove").PerformClick();

                    Assert.Equal("Stand-in CoE drive", rows.Cast<ListViewItem>().Single().Text);
                }
                Assert.Equal("127.0.0.3", connections.MonitoredDevices.Single().EndPoint.IPAddress.ToString());
                Assert.Equal("1 of 1 devices online", notification.Text);
            }
        }

        /// <summary>
        /// The monitor's ping: a reply to the last allowed attempt counts (with no retries, the
        /// only attempt).
        /// </summary>
        [Fact]
        public void TryPingTakesAReplyToTheLastAttempt()
        {
            using (var container = Compose())
            {
                Assert.True(container.GetExportedValue<IPingProvider>().TryPing(IPAddress.Loopback, 0));
            }
        }

        internal static CompositionContainer Compose()
        {
            var catalog = new AggregateCatalog(
                new AssemblyCatalog(typeof(ConnectionService).Assembly),
                new TypeCatalog(typeof(Shell), typeof(Options)));
            return new CompositionContainer(catalog);
        }

        internal static SimulatedDrive Drive(string description, string address)
        {
            var drive = new SimulatedDrive(Path.Combine(Drives, description), IPAddress.Parse(address));
            drive.Start();
            return drive;
        }

        /// <summary>
        /// Puts the drive's firmware package into the firmware cache, as a firmware update does.
        /// </summary>
        internal static void Cache(string description)
        {
            var package = Path.GetTempFileName();
            FirmwarePackage.Write(Path.Combine(Drives, description), package);
            Assert.NotNull(FirmwareCache.Add(package));
            File.Delete(package);
        }

        /// <summary>
        /// A copy of the description whose firmware CRC no cached package has.
        /// </summary>
        private static string UncachedCopy(string description)
        {
            var text = File.ReadAllText(Path.Combine(Drives, description));
            var random = new Random();
            int crc;
            do
            {
                crc = random.Next(0x10000);
            }
            while (FirmwareCache.Get(new FirmwareSignature(null, crc)) != null);
            var copy = Path.Combine(Path.GetTempPath(), "Uncached" + description);
            File.WriteAllText(copy, System.Text.RegularExpressions.Regex.Replace(text, "<firmware_crc16>[0-9A-Fa-f]+</firmware_crc16>", "<firmware_crc16>" + crc.ToString("X4") + "</firmware_crc16>"));
            return copy;
        }

        internal static T Find<T>(Control parent, string name) where T : Control
        {
            return (T)parent.Controls.Find(name, true).Single();
        }


        /// <summary>
        /// The main window's command and status bars, as the program's shell service offers them.
        /// </summary>
        [Export]
        [Export(typeof(IShellService))]
        public class Shell : IShellService
        {
            public System.Collections.Generic.List<object> StatusItems { get; } = new System.Collections.Generic.List<object>();

            public void AddCommandItem(object item)
            {
            }

            public void AddStatusItem(object item) => StatusItems.Add(item);

            public void RemoveItem(object item)
            {
            }

            public void New()
            {
            }

            public void Save(Stream stream)
            {
            }

            public bool Open(Stream stream) => false;
        }

        [Export(typeof(IOptionsService))]
        public class Options : IOptionsService
        {
            public ICommand OpenCommand => null;

            public ICommand SetDefaultsCommand => null;

            public int Authority { get; set; }

            public bool IsDeveloperMode { get; set; }
        }
    }
}
