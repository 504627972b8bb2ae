using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Xml;
using DriveSimulator;
using LORREVEX;
using LORREVEX.DB;
using LORREVEX.RT;
using LORREVEX.RT.DAQClock;
using MotionBench.Tests.Devices;
using Xunit;

namespace MotionBench.Tests.Lorrevex
{
    /// <summary>The LORREVEX jobs against the simulated drive on a loopback port.</summary>
    public class LorrevexTests
    {
        private static readonly string Description = Path.Combine(DriveBench.Root(), "stubs", "DriveSimulator", "Drives", "SoEDrive.xml");
        private static readonly string Profile = Path.Combine(DriveBench.Root(), "BelbeZa.MotionBench", "Profiles", "SoECommsProfile.xml");

        [Fact]
        public void DescriptionConvertsBetweenRawAndPhysical()
        {
            var device = LORREVEX_RTDevice.Load(Description, Profile);

            Assert.Equal(System.Xml.Linq.XDocument.Load(Description).Descendants("authority").Count(), device.rtCharacteristics.Count);
            var amplitude = new LORREVEX_Value(device.rtCharacteristics["OSSTIM_s32Stimulus_Amplitude"]) { Physical = 1.25 };
            Assert.Equal(new byte[] { 0xE2, 0x04, 0, 0 }, amplitude.Data);
            amplitude.Data = new byte[] { 0x18, 0xFC, 0xFF, 0xFF };
            Assert.Equal(-1.0, amplitude.Physical);

            var gains = new LORREVEX_ValueArray(device.rtCharacteristics["PEST__as16EncoderCosSin_Gain_External"]) { Physical = new double[] { 1, -2 } };
            Assert.Equal(new byte[] { 0xFE, 0xFF }, gains.Raw[1]);
            Assert.Equal(2, gains.Size);

            // A characteristic without a compu method has no unit; a parameter set still lists it.
            var plain = System.Xml.Linq.XDocument.Load(Description);
            plain.Descendants("characteristic").Single(x => (string)x.Element("name") == "VER__au8DriveIdentifier").Element("conversion").Value = "NO_COMPU_METHOD";
            var file = Path.GetTempFileName();
            plain.Save(file);
            var set = new ParameterSet();
            set.Instantiate_From_LORREVEX_Device(LORREVEX_RTDevice.Load(file, Profile).dbDevice);
            File.Delete(file);
            Assert.Equal(string.Empty, set.Parameters["VER__au8DriveIdentifier"].units);
        }

        [Fact]
        public void ReadsAndWritesParametersOverXcp()
        {
            using (var drive = StartDrive())
            {
                var device = Connect(drive);

                var amplitude = (LORREVEX_RTCharacteristic_Scalar)device.rtCharacteristics["OSSTIM_s32Stimulus_Amplitude"];
                Assert.Equal(0.4, amplitude.Read_physical());
                device.GetCharacteristic_COM("OSSTIM_s32Stimulus_Amplitude").Value = -2;
                Assert.Equal(-2000, drive.ReadRaw("OSSTIM_s32Stimulus_Amplitude"));

                var gains = device.rtCharacteristics["PEST__as16EncoderCosSin_Gain_External"];
                gains.Read(new[] { 1 });
                Assert.Equal(4096, gains.GetCachedValue(new[] { 1 }).Physical);
                gains.SetCachedValue(new LORREVEX_Value(gains) { Physical = -7 }, new[] { 1 });
                gains.Write(new[] { 1 });
                Assert.Equal(new double[] { 4096, -7 }, new[] { drive.ReadRaw("PEST__as16EncoderCosSin_Gain_External", 0), drive.ReadRaw("PEST__as16EncoderCosSin_Gain_External", 1) });

                var identifier = device.rtCharacteristics["VER__au8DriveIdentifier"];
                identifier.ReadAll();
                Assert.Equal("Stand-in SoE drive", identifier.ArrayString);
                identifier.ArrayString = "Bench";
                identifier.WriteAll();
                Assert.Equal("Bench\0", new string(Enumerable.Range(0, 6).Select(i => (char)drive.ReadRaw("VER__au8DriveIdentifier", i)).ToArray()));

                // One request writes a byte and a word together.
                identifier.SetCachedValue(new LORREVEX_Value(identifier) { Physical = 'C' }, new[] { 0 });
                gains.SetCachedValue(new LORREVEX_Value(gains) { Physical = 5 }, new[] { 1 });
                LORREVEX_RTCharacteristic.MultipleWrite(new[] { new[] { 0 }, new[] { 1 } }, new[] { identifier, gains });
                Assert.Equal(new double[] { 'C', 5 }, new[] { drive.ReadRaw("VER__au8DriveIdentifier", 0), drive.ReadRaw("PEST__as16EncoderCosSin_Gain_External", 1) });

                device.Disconnect();
            }
        }

        [Fact]
        public void SilentDriveGivesNoResponseException()
        {
            var device = LORREVEX_RTDevice.Load(Description, Profile);

            Assert.Throws<LORREVEX_RTCommsNoResponseException>(() => device.Connect(IPAddress.Loopback, FreePort()));
        }

        [Fact]
        public void DaqMeasurementFillsTheBufferWithTimestampedSamples()
        {
            using (var drive = StartDrive())
            {
                var device = Connect(drive);
                var items = new RTMeasurementItemList();
                var item = new LORREVEX_RTMeasurementItem(device.rtCharacteristics["PEST_s32Position_Estim"]);
                items.Add(item);

                device.rtLink.DaqDownload(items);
                var cursor = item.CreateNewMeasurementCursor(true);
                device.rtLink.DaqStart();
                Thread.Sleep(400);
                device.rtLink.DaqStop();

                long[] timestamps;
                double[] values;
                cursor.GetRange(out timestamps, out values);
                Assert.True(timestamps.Length > 100, timestamps.Length + " samples");
                // The default event, 250 us, in 100 ns ticks.
                Assert.All(timestamps.Zip(timestamps.Skip(1), (a, b) => b - a), step => Assert.Equal(2500, step));
                Assert.All(values, value => Assert.InRange(value, -1000, 1000));
                Assert.True(values.Distinct().Count() > 1);
                // Reading the buffer in physical units leaves the raw samples as they were.
                var physical = item.rtMeasurementItemBuffer.GetBufferAsPhysical().Select(x => x.Value).ToArray();
                Assert.Equal(physical, item.rtMeasurementItemBuffer.GetBufferAsPhysical().Select(x => x.Value));
            }
        }

        [Fact]
        public void TimestampWrapAddsOneCounterPeriod()
        {
            var device = LORREVEX_RTDevice.Load(Description, Profile);
            device.dbDevice.dbDAQTimestamp.size = Address_Size.Word;
            device.dbDevice.dbDAQTimestamp.CalculateParameters();
            var clock = new ClockDevice(device);

            long before = clock.Process_timestamp(65000);
            Assert.Equal((65536 - 65000 + 500) * 10, clock.Process_timestamp(500) - before);

            // A DWORD counter wraps after its full range. The clock itself is not run near that
            // range: its latest tick is shared by every device clock in the process.
            device.dbDevice.dbDAQTimestamp.size = Address_Size.DWord;
            device.dbDevice.dbDAQTimestamp.CalculateParameters();
            Assert.Equal(0xFFFFFFFF, device.dbDevice.dbDAQTimestamp.maximumRepresentedTime);
        }

        [Fact]
        public void ParameterSetIsSavedAndWrittenBack()
        {
            using (var drive = StartDrive())
            {
                var device = Connect(drive);
                var set = new ParameterSet { DbDevice = device.dbDevice };
                set.Instantiate_From_LORREVEX_Device(device.dbDevice);
                RunToEnd(set, () => set.ReadValues_From_LORREVEX_Device(device));
                var document = new XmlDocument();
                var root = document.AppendChild(document.CreateElement("set"));
                // Saved where the decimal separator is a comma; the file is read back invariantly.
                var culture = Thread.CurrentThread.CurrentCulture;
                Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
                try
                {
                    Assert.Equal(0, set.SaveToXml(root));
                }
                finally
                {
                    Thread.CurrentThread.CurrentCulture = culture;
                }

                var gains = device.rtCharacteristics["PEST__as16EncoderCosSin_Gain_External"];
                device.GetCharacteristic_COM("OSSTIM_s32Stimulus_Amplitude").Value = 9;
                gains.SetCachedValue(new LORREVEX_Value(gains) { Physical = 0 }, new[] { 1 });
                gains.Write(new[] { 1 });

                var loaded = new ParameterSet { DbDevice = device.dbDevice };
                loaded.LoadFromXml(root);
                RunToEnd(loaded, () => loaded.WriteValues_To_LORREVEX_Device(device));

                Assert.Equal(400, drive.ReadRaw("OSSTIM_s32Stimulus_Amplitude"));
                Assert.Equal(4096, drive.ReadRaw("PEST__as16EncoderCosSin_Gain_External", 1));
            }
        }

        private static void RunToEnd(ParameterSet set, Action start)
        {
            var done = new ManualResetEventSlim();
            set.ProgressChanged += (s, e) => { if (e.ProgressPercentage == 100) done.Set(); };
            start();
            Assert.True(done.Wait(10000));
        }

        private static SimulatedDrive StartDrive()
        {
            var drive = new SimulatedDrive(Description, IPAddress.Loopback, FreePort());
            drive.Start();
            return drive;
        }

        private static LORREVEX_RTDevice Connect(SimulatedDrive drive)
        {
            var device = LORREVEX_RTDevice.Load(Description, Profile);
            device.Connect(drive.EndPoint.Address, drive.EndPoint.Port);
            return device;
        }

        private static int FreePort()
        {
            using (var probe = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0)))
            {
                return ((IPEndPoint)probe.Client.LocalEndPoint).Port;
            }
        }
    }
}
