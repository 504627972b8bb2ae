using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Xml;
using DriveSimulator;
using LORREVEX;
using LORREVEX.RT;
using Xunit;

namespace MotionBench.Tests.Lorrevex
{
    /// <summary>The LORREVEX jobs against the simulated drive on a loopback port.</summary>
    public class LorrevexTests
    {
        private static readonly string Folder = Path.Combine(Root(), "tests", "MotionBench.Tests", "Lorrevex");
        private static readonly string Description = Path.Combine(Folder, "TestDrive.xml");
        private static readonly string Profile = Path.Combine(Folder, "TestDrive.profile.xml");

        [Fact]
        public void DescriptionConvertsBetweenRawAndPhysical()
        {
            var device = LORREVEX_RTDevice.Load(Description, Profile);

            var speed = new LORREVEX_Value(device.rtCharacteristics["P_Speed"]) { Physical = 12.5 };
            Assert.Equal(new byte[] { 125, 0 }, speed.Data);
            speed.Data = new byte[] { 0x9C, 0xFF };
            Assert.Equal(-10.0, speed.Physical);

            var table = new LORREVEX_ValueArray(device.rtCharacteristics["P_Table"]) { Physical = new double[] { 1, -2 } };
            Assert.Equal(new byte[] { 0xFE, 0xFF, 0xFF, 0xFF }, table.Raw[1]);
            Assert.Equal(4, table.Size);
        }

        [Fact]
        public void ReadsAndWritesParametersOverXcp()
        {
            using (var drive = StartDrive())
            {
                var device = Connect(drive);

                var speed = (LORREVEX_RTCharacteristic_Scalar)device.rtCharacteristics["P_Speed"];
                Assert.Equal(12.5, speed.Read_physical());
                device.GetCharacteristic_COM("P_Speed").Value = -20;
                Assert.Equal(-200, drive.ReadRaw("P_Speed"));

                var table = device.rtCharacteristics["P_Table"];
                table.Read(new[] { 2 });
                Assert.Equal(3, table.GetCachedValue(new[] { 2 }).Physical);
                table.SetCachedValue(new LORREVEX_Value(table) { Physical = -7 }, new[] { 2 });
                table.Write(new[] { 2 });
                Assert.Equal(-7, drive.ReadRaw("P_Table", 2));

                var name = device.rtCharacteristics["VER__au8Name"];
                name.ReadAll();
                Assert.Equal("Drive", name.ArrayString);
                name.ArrayString = "Bench";
                name.WriteAll();
                Assert.Equal("Bench", new string(Enumerable.Range(0, 6).Select(i => (char)drive.ReadRaw("VER__au8Name", i)).ToArray()).TrimEnd('\0'));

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
                var item = new LORREVEX_RTMeasurementItem(device.rtCharacteristics["M_Position"]);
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
                // The 1 ms event in 100 ns ticks, across several wraps of the 16-bit timestamp.
                Assert.All(timestamps.Zip(timestamps.Skip(1), (a, b) => b - a), step => Assert.Equal(10000, step));
                Assert.All(values, value => Assert.InRange(value, -1000, 1000));
                Assert.True(values.Distinct().Count() > 1);
            }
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
                Assert.Equal(0, set.SaveToXml(root));

                device.GetCharacteristic_COM("P_Speed").Value = 99;
                device.rtCharacteristics["P_Table"].SetCachedValue(new LORREVEX_Value(device.rtCharacteristics["P_Table"]) { Physical = 0 }, new[] { 3 });
                device.rtCharacteristics["P_Table"].Write(new[] { 3 });

                var loaded = new ParameterSet { DbDevice = device.dbDevice };
                loaded.LoadFromXml(root);
                RunToEnd(loaded, () => loaded.WriteValues_To_LORREVEX_Device(device));

                Assert.Equal(125, drive.ReadRaw("P_Speed"));
                Assert.Equal(new double[] { 1, 2, 3, 4 }, Enumerable.Range(0, 4).Select(i => drive.ReadRaw("P_Table", i)));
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

        private static string Root()
        {
            var directory = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
            while (!Directory.Exists(Path.Combine(directory.FullName, "stubs")))
            {
                directory = directory.Parent;
            }
            return directory.FullName;
        }
    }
}
