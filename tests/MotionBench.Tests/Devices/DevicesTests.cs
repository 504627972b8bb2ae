using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using BelbeZa.MotionBench.Connections.Models;
using BelbeZa.MotionBench.Devices.Applications.Services;
using BelbeZa.MotionBench.Devices.Domain;
using BelbeZa.MotionBench.Infrastructure;
using Xunit;

namespace MotionBench.Tests.Devices
{
    /// <summary>
    /// The Devices module's jobs against the stand-in SoE and CoE drives. The connection tests'
    /// collection, as both use the one firmware cache.
    /// </summary>
    [Collection("Stand-in drives at 127.0.0.2 and 127.0.0.3")]
    public class DevicesTests
    {
        [Fact]
        public void MonitoredDriveIsPolledWhileActiveAndDisposedWhenRemoved()
        {
            using (var bench = new DriveBench("SoEDrive.xml"))
            {
                var drive = bench.Device;
                Assert.Equal("Stand-in SoE drive", drive.Name);

                bench.Devices.ActiveDevice = drive;
                DriveBench.Until(() => drive.PositionEstimate != null);
                Assert.Single(bench.Shell.CommandItems.OfType<ToolStripControlHost>(), x => x.Control.GetType().Name == "DriveCommandStrip");
                Assert.Single(bench.Shell.StatusItems.OfType<ToolStripControlHost>(), x => x.Control.GetType().Name == "DriveStatusStrip");
                Assert.True(drive.TrySetWriteAccess(DriveWriteAccess.Full));
                Assert.Equal(3, bench.Drive.ReadRaw("OSUA_biExternalMaster_ProcCmd"));

                // Disposing the drive gives its write access back; the strips are disposed, not
                // left to a finalizer that runs after the display has closed.
                var strips = bench.Shell.CommandItems.Concat(bench.Shell.StatusItems).OfType<ToolStripControlHost>().Where(x => x.Control.GetType().Name.StartsWith("Drive")).ToList();
                bench.Connections.RemoveDevice(bench.Monitored);
                Assert.All(strips, x => Assert.True(x.IsDisposed));
                Assert.Equal(0, bench.Drive.ReadRaw("OSUA_biExternalMaster_ProcCmd"));
                Assert.Empty(bench.Devices.Devices);
                Assert.Null(bench.Devices.ActiveDevice);
                Assert.DoesNotContain(bench.Shell.StatusItems.OfType<ToolStripControlHost>(), x => x.Control.GetType().Name == "DriveStatusStrip");
            }
        }

        [Fact]
        public void CommandStripEnablesDisablesAndResetsUnderWriteAccessThatRestoresTheBackup()
        {
            using (var bench = new DriveBench("CoEDrive.xml"))
            using (var form = new Form())
            {
                var drive = bench.Device;
                bench.Drive.WriteRaw("NC_en16OperatingMode_Primary", 1);
                bench.Devices.ActiveDevice = drive;
                var items = Show(form, bench.Shell.CommandItems, "DriveCommandStrip");
                var enable = items["buttonEnable"];
                var writeAccess = ((ToolStripDropDownButton)items["buttonWriteAccess"]).DropDownItems;

                writeAccess["fullWriteToolStripMenuItem"].PerformClick();
                Assert.Equal(DriveWriteAccess.Full, drive.WriteAccess);
                DriveBench.Until(() => enable.Enabled);

                using (DriveBench.Answer(DialogResult.OK))
                {
                    enable.PerformClick();
                }
                Assert.Equal(0x0F, bench.Drive.ReadRaw("CIA__biControlWord"));
                Assert.Equal(3, bench.Drive.ReadRaw("NC_en16OperatingMode_Primary"));
                DriveBench.Until(() => drive.IsEnabled && enable.Text == "Disable");

                Assert.True(drive.EnterVelocityMode());
                Assert.Equal(2, bench.Drive.ReadRaw("NC_en16OperatingMode_Secondary1"));
                // The position command starts where the (moving) feedback is.
                Assert.True(drive.EnterPositionMode());
                Assert.Equal(3, bench.Drive.ReadRaw("NC_en16OperatingMode_Secondary1"));
                Assert.NotEqual(0, bench.Drive.ReadRaw("NC_s32Position_Cmd"));

                enable.PerformClick();
                Assert.Equal(0, bench.Drive.ReadRaw("CIA__biControlWord"));
                DriveBench.Until(() => !drive.IsEnabled);

                bench.Drive.WriteRaw("CIA__biStatusWord", 0x0258);
                DriveBench.Until(() => items["buttonReset"].Enabled);
                items["buttonReset"].PerformClick();
                Assert.Equal(0x80, bench.Drive.ReadRaw("CIA__biControlWord"));

                writeAccess["readonlyToolStripMenuItem"].PerformClick();
                Assert.Equal(DriveWriteAccess.None, drive.WriteAccess);
                Assert.Equal(1, bench.Drive.ReadRaw("NC_en16OperatingMode_Primary"));
                Assert.Equal(0, bench.Drive.ReadRaw("OSUA_biExternalMaster_ProcCmd"));
            }
        }

        [Fact]
        public void StatusStripFollowsThePolledDriveStatus()
        {
            using (var bench = new DriveBench("SoEDrive.xml"))
            using (var form = new Form())
            {
                var drive = bench.Device;
                bench.Devices.ActiveDevice = drive;
                var items = Show(form, bench.Shell.StatusItems, "DriveStatusStrip");
                DriveBench.Until(() => items["labelPosition"].Text.EndsWith(" mm") && items["labelError"].Text == "Ready");
                Assert.Equal("STO Inactive", items["labelSto"].Text);
                Assert.Equal(FirmwareVariant.AMD5x, drive.FirmwareVariant);
                Assert.False(drive.IsBypassMode || drive.IsStandaloneModeEnabled);

                bench.Drive.WriteRaw("VCONT__s16Vdcb_Limit_Low", 9000);
                DriveBench.Until(() => items["labelError"].Text.StartsWith("BusVoltageErrorMessage"));

                bench.Drive.WriteRaw("HWDIO_biSTO_Signals", 5);
                bench.Drive.WriteRaw("DSM_boBypassActive", 1);
                bench.Drive.WriteRaw("DCSM_biControlWord", 1);
                bench.Drive.WriteRaw("DIAG_u16DiagnosticsMessage_Code", 0x4711);
                bench.Drive.WriteRaw("NC_biDriveStatusWord", 0xE000);
                DriveBench.Until(() => items["labelSto"].Text == "STO Fault" && items["labelError"].Text.StartsWith("Error Code "));
                Assert.Equal(0x4711, drive.ErrorCode);
                Assert.Equal("Error Code 18193: " + drive.ErrorMessage, items["labelError"].Text);
                Assert.True(drive.IsBypassMode);
                Assert.True(drive.IsStandaloneModeEnabled);
            }
        }

        [Theory]
        [InlineData("SoEDrive.xml", 12.5)]
        [InlineData("CoEDrive.xml", 125000)]
        public void ParametersAreReadAndWrittenThroughTheConverterOfTheBus(string description, double unscaledPosition)
        {
            using (var bench = new DriveBench(description))
            {
                var drive = bench.Device;
                using (var writer = drive.CreateWriter())
                using (var reader = drive.CreateReader())
                {
                    // Without write access a drive's parameters are read-only.
                    Assert.False(writer.Write(new Parameter("NC_s32Position_Cmd"), 12.5));
                    Assert.True(drive.TrySetWriteAccess(DriveWriteAccess.Full));

                    Assert.True(writer.Write(new Parameter("NC_s32Position_Cmd"), 12.5));
                    Assert.Equal(125000, bench.Drive.ReadRaw("NC_s32Position_Cmd"));
                    Assert.Equal(12.5, Read(reader, new Parameter("NC_s32Position_Cmd")));
                    using (var unscaled = drive.CreateReader(false))
                    {
                        Assert.Equal(unscaledPosition, Read(unscaled, new Parameter("NC_s32Position_Cmd")));
                    }

                    // Values read back as written; the stimulus is in the units of its alias, as the current page writes it.
                    Assert.True(writer.Write(new Parameter("PEST__s32GearRatio_FeedConstant"), 0.3));
                    Assert.Equal(0.3, Read(reader, new Parameter("PEST__s32GearRatio_FeedConstant")));
                    Assert.True(writer.Write(new DeviceParameter(new Parameter("OSSTIM_s32Stimulus_Amplitude", null, "ICONT_as32Idq_Cmd_Additive"), drive), 0.25));
                    Assert.Equal(250, bench.Drive.ReadRaw("OSSTIM_s32Stimulus_Amplitude"));

                    Assert.True(writer.Write(new Parameter("DCS__biControlWord", 1), true));
                    Assert.Equal(2, bench.Drive.ReadRaw("DCS__biControlWord"));
                    Assert.Equal(true, Read(reader, new Parameter("DCS__biControlWord", 1)));

                    Assert.True(writer.Write(new Parameter("NC_en16OperatingMode_Primary"), "Position2"));
                    Assert.Equal(4, bench.Drive.ReadRaw("NC_en16OperatingMode_Primary"));
                    Assert.Equal("Position2", Read(reader, new Parameter("NC_en16OperatingMode_Primary")));
                    Assert.True(writer.Write(new Parameter("NC_en16OperatingMode_Primary") { Value = 4 }, 3));
                    Assert.Equal(3, bench.Drive.ReadRaw("NC_en16OperatingMode_Primary"));

                    var list = new Parameter("OSNVP_au16OperationalDataList_Selected");
                    Assert.True(writer.Write(new ProgrammedLengthParameter(list, drive), new double[] { 36, 47 }));
                    Assert.Equal(2, bench.Drive.ReadRaw("OSNVP_u16OperationalDataList_Selected_PgmLen"));
                    Assert.Equal(new double[] { 36, 47 }, Read(reader, new ProgrammedLengthParameter(list, drive)));

                    Assert.True(writer.Write(new Parameter("VER__au8DriveIdentifier"), "Bench"));
                    Assert.Equal("Bench", ((string)Read(reader, new Parameter("VER__au8DriveIdentifier"))).TrimEnd('\0'));

                    Assert.False(writer.Write(new Parameter("VER__au8SerialNumber"), "X"));

                    var mode = new DeviceParameter(new Parameter("NC_en16OperatingMode_Primary"), drive);
                    Assert.Equal("Velocity", mode.DefaultValue);
                    Assert.True(writer.WriteDefault(new[] { mode }));
                    Assert.Equal(2, bench.Drive.ReadRaw("NC_en16OperatingMode_Primary"));
                }
            }
        }

        [Fact]
        public void TimeStampsAreAlignedFromTheFirstCommonSample()
        {
            MeasurementSample[] Samples(params long[] stamps) => stamps.Select(x => new MeasurementSample(x, x)).ToArray();
            MeasurementSample[] first = null, second = null;
            MeasurementUtility.AlignTimeStamps(Samples(5, 6, 7), Samples(3, 4, 5, 6, 7), ref first, ref second);
            Assert.Equal(new long[] { 5, 6, 7 }, second.Select(x => x.Timestamp));

            first = second = null;
            MeasurementUtility.AlignTimeStamps(Samples(1, 2, 3, 4, 5, 6), Samples(5, 6), ref first, ref second);
            Assert.Equal(new long[] { 5, 6 }, first.Select(x => x.Timestamp));
        }

        [Fact]
        public void MeasurementSamplesArriveAndAreBufferedToFile()
        {
            using (var bench = new DriveBench("SoEDrive.xml"))
            {
                var drive = bench.Device;
                var measurements = bench.Container.GetExportedValue<IMeasurementService>();
                var position = new Parameter("PEST_s32Position_Estim");
                measurements.BufferToFile = true;
                measurements.Register(position, drive, SampleRate.Task3);
                Assert.Equal(SampleRate.Task3, measurements.Measurements.Single().SampleRate);

                measurements.Start();
                Assert.True(measurements.IsRunning);
                // Each call gives the samples that came since the one before.
                var samples = new List<MeasurementSample>();
                DriveBench.Until(() => { samples.AddRange(measurements.GetSamples(position, drive)); return samples.Count > 50; });
                measurements.Stop();
                Assert.False(measurements.IsRunning);
                Assert.True(samples.Zip(samples.Skip(1), (a, b) => b.Timestamp > a.Timestamp).All(x => x));
                Assert.True(samples.Select(x => x.Value).Distinct().Count() > 1);

                var buffers = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "BelbeZa", "MotionBench", "Buffers");
                measurements.Deregister(position, drive);
                Assert.Empty(measurements.Measurements);
                Assert.Empty(measurements.LegacyMeasurements);
                Assert.True(new FileInfo(Directory.GetFiles(buffers, "*-PEST_s32Position_Estim.amm").Single()).Length > 0);
            }
        }

        [Fact]
        public void SavedBufferIsADatFileOfTheLoggedSamples()
        {
            using (var bench = new DriveBench("SoEDrive.xml"))
            {
                var drive = bench.Device;
                for (int i = 0; i < 2048; i++)
                {
                    bench.Drive.WriteRaw("OSDL_au32Buffer_0", 7 * i, i);
                }

                // A data-logger buffer, read as the signal it logged.
                var buffer = new DeviceParameter(new Parameter("OSDL_au32Buffer_0", null, "PEST_s32Position_Estim"), drive);
                var values = (double[])Read(drive.CreateReader(), buffer);
                var folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
                Directory.CreateDirectory(folder);

                var saveBuffers = bench.Container.GetExportedValue<ISaveBufferService>();
                Assert.True(saveBuffers.SaveBuffer(new List<DeviceParameter> { buffer }, 0.5, folder));
                Assert.True(saveBuffers.SaveCompleted);

                var last = File.ReadAllLines(Directory.GetFiles(folder, "*_IDN33625.dat").Single()).Last()
                    .Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries).Select(double.Parse).ToArray();
                Assert.Equal(new[] { 2047 * 0.5, values[2047] }, last);
                Assert.NotEqual(values[2046], values[2047]);
                Directory.Delete(folder, true);
            }
        }

        private static object Read(IParameterReader reader, Parameter parameter)
        {
            Assert.True(reader.Read(parameter));
            return parameter.Value;
        }

        /// <summary>Shows the strip of that name the module gave the shell; returns the items of its tool strip.</summary>
        private static ToolStripItemCollection Show(Form form, IEnumerable<object> shellItems, string strip)
        {
            var host = shellItems.OfType<ToolStripControlHost>().Single(x => x.Control.GetType().Name == strip);
            var shellStrip = new ToolStrip();
            shellStrip.Items.Add(host);
            form.Controls.Add(shellStrip);
            form.Width = 1000;
            form.Show();
            return ((ToolStrip)host.Control.Controls[0]).Items;
        }
    }
}
