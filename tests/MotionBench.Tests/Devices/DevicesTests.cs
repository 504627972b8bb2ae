using System;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using BelbeZa.MotionBench.Devices.Domain;
using BelbeZa.MotionBench.Infrastructure;
using Xunit;

namespace MotionBench.Tests.Devices
{
    /// <summary>The Devices module's jobs against the stand-in SoE and CoE drives.</summary>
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
                Assert.Single(bench.Shell.CommandItems);
                Assert.Single(bench.Shell.StatusItems);
                Assert.True(drive.TrySetWriteAccess(DriveWriteAccess.Full));
                Assert.Equal(3, bench.Drive.ReadRaw("OSUA_biExternalMaster_ProcCmd"));

                // Disposing the drive gives its write access back.
                bench.Connections.RemoveDevice(bench.Monitored);
                Assert.Equal(0, bench.Drive.ReadRaw("OSUA_biExternalMaster_ProcCmd"));
                Assert.Empty(bench.Devices.Devices);
                Assert.Null(bench.Devices.ActiveDevice);
                Assert.Empty(bench.Shell.StatusItems);
            }
        }

        [Fact]
        public void Probe()
        {
            using (var bench = new DriveBench("CoEDrive.xml"))
            {
                Assert.Equal(FieldBusType.CoE, bench.Device.FieldBusType);
            }
        }
    }
}
