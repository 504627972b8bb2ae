using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using AeroWizard;
using BelbeZa.MotionBench.Connections.Applications.Services;
using BelbeZa.MotionBench.Connections.Domain;
using BelbeZa.MotionBench.Connections.Gateways.Interfaces;
using BelbeZa.MotionBench.Connections.Models;
using BelbeZa.MotionBench.Connections.Presentation.Views;
using DriveSimulator;
using Xunit;
using MotionBench.Tests.Devices;
using static MotionBench.Tests.Connections.ConnectionsTests;

namespace MotionBench.Tests.Firmware
{
    /// <summary>
    /// The firmware jobs as MEF composes the Connections module, against the stand-in master and drives. The cache
    /// is the program's own (program data); the tests leave both drives' packages in it.
    /// </summary>
    [Collection("Stand-in drives at 127.0.0.2 and 127.0.0.3")]
    public class FirmwareTests
    {
        private const string Gateway = "Loopback (Standalone)";

        /// <summary>
        /// The minimum per major version and variant (a variant without one takes its major
        /// version's); majors other than 4 to 7 are unsupported.
        /// </summary>
        [Fact]
        public void ValidationTellsSupportedTooOldAndUnsupportedFirmware()
        {
            using (var container = Compose())
            {
                var service = container.GetExportedValue<IFirmwareValidationService>();
                Func<string, FirmwareVariant, ValidationResult> validate = (version, variant) =>
                    service.Validate(new DeviceValidationData { FirmwareVersion = Version.Parse(version), FirmwareVariant = variant });

                Assert.Same(ValidationResult.Success, validate("6.3.2", FirmwareVariant.AMD5x));
                Assert.Same(ValidationResult.Success, validate("6.1.6", FirmwareVariant.Amd2000));
                Assert.Same(ValidationResult.Success, validate("5.1.11", FirmwareVariant.Gyro));

                Assert.Equal("Firmware version 6.2.27 or later is required.", validate("6.2.20", FirmwareVariant.AMD5xHF).ErrorMessage);
                Assert.Equal("Firmware version 4.0.1 or later is required.", validate("4.0.0", FirmwareVariant.Amt).ErrorMessage);
                Assert.Equal("Firmware version 5.1.11 or later is required.", validate("5.1.10", FirmwareVariant.Gyro).ErrorMessage);

                Assert.Same(ValidationResult.Unsupported, validate("3.9.9", FirmwareVariant.Amd2000));
                Assert.Same(ValidationResult.Unsupported, validate("8.0.0", FirmwareVariant.AMD5x));
            }
        }

        [Fact]
        public void CacheKeepsTenPackagesUnderTheirSignaturesAndRefusesOneWithoutDescription()
        {
            var crcs = new List<int>();
            var packages = Enumerable.Range(0, 11).Select(i => Package("6.3." + i + "_" + i, crcs)).ToList();
            var paths = packages.Select(FirmwareCache.Add).ToList();

            Assert.Equal(crcs.Select((x, i) => "6_3_" + i + "_" + x + ".amf"), paths.Select(Path.GetFileName));
            Assert.Null(FirmwareCache.Get(new FirmwareSignature(null, crcs[0])));
            Assert.False(File.Exists(paths[0]));
            Assert.Equal(paths.Skip(1), crcs.Skip(1).Select(x => FirmwareCache.Get(new FirmwareSignature(null, x))));

            var unreadable = Path.GetTempFileName();
            using (var zip = new ZipArchive(File.Create(unreadable), ZipArchiveMode.Create))
            {
                zip.CreateEntry("SimDrive_SoE.efw");
                using (var writer = new StreamWriter(zip.CreateEntry("SimDrive_SoE.enc").Open()))
                {
                    writer.Write("no description");
                }
            }
            Assert.Null(FirmwareCache.Add(unreadable));

            packages.Add(unreadable);
            packages.ForEach(File.Delete);
            Cache("SoEDrive.xml");
            Cache("CoEDrive.xml");
        }

        /// <summary>
        /// The monitored SoE drive is updated to a package of another version: the pages lead to
        /// the download through the master, progress is reported, and on completion the drive is
        /// monitored again, connected with the new version.
        /// </summary>
        [Fact]
        public void WizardUpdatesADriveThatReconnectsWithTheNewVersion()
        {
            Cache("SoEDrive.xml");
            var package = Package("6.3.3_418", new List<int>());
            using (Drive("SoEDrive.xml", "127.0.0.2"))
            using (Drive("CoEDrive.xml", "127.0.0.3"))
            using (var container = Compose())
            {
                var discovery = container.GetExportedValue<IDiscoveryService>();
                var connections = container.GetExportedValue<ConnectionService>();
                discovery.GetGateways();
                DeviceInformation soe;
                Assert.True(DiscoveryService.TryGetDeviceInformation(discovery.GetGatewayEndpoints(Gateway).First(), out soe));
                Assert.Equal(ConnectResult.Success, connections.AddDevice(soe));
                var progress = new List<int>();
                connections.UpdateProgressChanged += (s, e) => progress.Add(e.ProgressPercentage);

                using (var wizard = new FirmwareWizard(connections, discovery))
                {
                    wizard.Show();
                    var pages = wizard.Controls.OfType<WizardControl>().Single();
                    var gateways = Find<ListBox>(wizard, "listBoxGateways");
                    DriveBench.Until(() => gateways.Items.Count > 0, 30000);
                    gateways.SelectedItem = gateways.Items.Cast<object>().Single(x => x.ToString() == Gateway);
                    pages.NextPage();

                    var drives = Find<ListBox>(wizard, "listBoxDevices");
                    DriveBench.Until(() => drives.Items.Count == 2, 30000);
                    drives.SelectedItem = soe;
                    pages.NextPage();

                    Find<TextBox>(wizard, "textBoxFilename").Text = package;
                    pages.NextPage();
                    DriveBench.Until(() => wizard.IsDisposed && progress.Contains(100), 30000);
                }

                var updated = connections.MonitoredDevices.Cast<DeviceInformation>().Single();
                Assert.Equal(soe.EndPoint, updated.EndPoint);
                Assert.Equal(new Version(6, 3, 3), updated.FirmwareSignature.Version);
                Assert.True(updated.BaseDevice.rtLink.IsConnected);
            }
            File.Delete(package);
        }

        /// <summary>
        /// A file that is no zip is refused on the file page; a drive whose gateway offers no
        /// download ends the update in the wizard's failure message.
        /// </summary>
        [Fact]
        public void WizardRefusesANonZipAndReportsAGatewayWithoutDownload()
        {
            var package = Package("6.3.3_418", new List<int>());
            var text = Path.GetTempFileName();
            using (var container = Compose())
            using (var wizard = new FirmwareWizard(container.GetExportedValue<ConnectionService>(), container.GetExportedValue<IDiscoveryService>()))
            {
                wizard.PreselectedDevice = new DeviceInformation(new DeviceEndPoint(IPAddress.Loopback, null)) { Name = "Drive" };
                wizard.Show();
                var pages = wizard.Controls.OfType<WizardControl>().Single();
                var file = Find<TextBox>(wizard, "textBoxFilename");
                file.Text = text;
                Assert.Equal("Unrecognized file format.", Find<Label>(wizard, "labelFilenameValid").Text);
                Assert.False(pages.SelectedPage.AllowNext);

                file.Text = package;
                pages.NextPage();
                Assert.Equal("The update failed: ErrorDownload", Find<Label>(wizard, "labelPleaseWaitWarning").Text);
            }
            File.Delete(text);
            File.Delete(package);
        }

        /// <summary>
        /// A package the stand-in SoE drive's description makes, with another EPK and a firmware
        /// CRC that no cached package has.
        /// </summary>
        private static string Package(string epk, List<int> taken)
        {
            var random = new Random();
            int crc;
            do
            {
                crc = random.Next(0x10000);
            }
            while (taken.Contains(crc) || FirmwareCache.Get(new FirmwareSignature(null, crc)) != null);
            taken.Add(crc);

            var description = Path.GetTempFileName();
            var text = File.ReadAllText(Path.Combine(Drives, "SoEDrive.xml"));
            text = Regex.Replace(text, "<epk>[^<]*</epk>", "<epk>" + epk + "</epk>");
            text = Regex.Replace(text, "<firmware_crc16>[^<]*</firmware_crc16>", "<firmware_crc16>" + crc.ToString("X4", CultureInfo.InvariantCulture) + "</firmware_crc16>");
            File.WriteAllText(description, text);
            var package = Path.GetTempFileName();
            FirmwarePackage.Write(description, package);
            File.Delete(description);
            return package;
        }
    }
}
