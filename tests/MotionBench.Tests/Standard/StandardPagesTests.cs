using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using BelbeZa.MotionBench.Devices.Domain;
using BelbeZa.MotionBench.Standard.Presentation.Controls.PropertyGrid;
using BelbeZa.MotionBench.Standard.Presentation.Views;
using MotionBench.Tests.Devices;
using Xunit;

namespace MotionBench.Tests.Standard
{
    public class StandardPagesTests
    {
        [Fact]
        public void OverviewShowsTheDriveAndRenamesIt()
        {
            using (var bench = new DriveBench("SoEDrive.xml"))
            {
                Assert.True(bench.Device.TrySetWriteAccess(DriveWriteAccess.Full));
                using (var host = new PageHost(bench, typeof(DeviceOverviewPage)))
                {
                    var grid = host.Find<PropertyGrid>("propertyGrid1");
                    var properties = (DynamicPropertyCollection)grid.SelectedObject;
                    var names = properties.GetPropertyNames().ToList();
                    Assert.Equal("SIM-SOE-0001", properties[Resources("LabelSerialNumber")].GetValue(properties));
                    Assert.Equal("Northwind Drives (0x0505)", properties[Resources("LabelVendorId")].GetValue(properties));

                    properties["VER__au8DriveIdentifier"].SetValue(properties, "Axis 7");
                    Assert.Equal("Axis 7", bench.Device.Name);
                    Assert.Equal("Axis 7", Text(bench, "VER__au8DriveIdentifier"));
                }
            }
        }

        /// <summary>The text the stand-in drive holds in a character array.</summary>
        internal static string Text(DriveBench bench, string name) =>
            new string(Enumerable.Range(0, 64).Select(i => (char)bench.Drive.ReadRaw(name, i)).TakeWhile(c => c != 0).ToArray());

        private static string Resources(string name) =>
            BelbeZa.MotionBench.Standard.Properties.Resources.ResourceManager.GetString(name);
    }
}
