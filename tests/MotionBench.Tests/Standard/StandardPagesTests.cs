using System;
using System.ComponentModel;
using System.Reflection;
using System.Linq;
using System.Windows.Forms;
using BelbeZa.MotionBench.Devices.Domain;
using BelbeZa.MotionBench.Standard.Domain;
using BelbeZa.MotionBench.Standard.Presentation.Controls;
using BelbeZa.MotionBench.Standard.Presentation.Views.IoConfiguration;
using BelbeZa.MotionBench.Standard.Presentation.Controls.PropertyGrid;
using BelbeZa.MotionBench.Standard.Presentation.Views;
using MotionBench.Tests.Devices;
using Xunit;

namespace MotionBench.Tests.Standard
{
    [Collection("Stand-in drives at 127.0.0.2 and 127.0.0.3")]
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

        [Fact]
        public void DigitalIoReadsChangesAndSavesInputFunctionsAndOutputs()
        {
            using (var bench = new DriveBench("SoEDrive.xml"))
            {
                Assert.True(bench.Device.TrySetWriteAccess(DriveWriteAccess.Full));
                bench.Drive.WriteRaw("DCSM__au16InputTrigger_Idn", 32791, 0);
                bench.Drive.WriteRaw("HWDIO__au16Output_Idn", 32939, 5);
                using (var host = new PageHost(bench, typeof(IOConfigurationPage)))
                {
                    // The inputs panel opens first: input 1 homes, input 2 is set to stroking and saved.
                    Assert.Equal("Homing", host.Find<InputTriggerCtrl>("inputTriggerCtrl1").CurrentDcsFuntionTrigger.Name);
                    host.Find<InputTriggerCtrl>("inputTriggerCtrl2").CurrentDcsFuntionTrigger = DCSFunctionTrigger.CreateList().Single(x => x.Name == "Stroking");
                    host.Find<InputTriggerCtrl>("inputTriggerCtrl2").Polarity = Polarity.ActiveLow;
                    host.Find<Button>("button_Save").PerformClick();
                    Assert.Equal(32792, bench.Drive.ReadRaw("DCSM__au16InputTrigger_Idn", 1));
                    Assert.Equal(2, bench.Drive.ReadRaw("HWDIO__biInputPolarity"));

                    bench.Drive.WriteRaw("HWDIO_u32InputValues", 5);
                    DriveBench.Until(() => host.Find<Bitmask>("bitmaskCtrl_DigitalInputs").Value == 5);

                    // Outputs: output 6 follows the inputs parameter; switching output 1 on drives it at once.
                    Click(host.Find<CheckBox>("checkBox_DigiOut"));
                    Assert.Equal(IoDefinitionCtrl.ControlState.GeneralPurpose, host.Find<IoDefinitionCtrl>("ioDefinitionCtrl6").CurrentControlState);
                    Assert.Equal(32939, host.Find<IoDefinitionCtrl>("ioDefinitionCtrl6").SelectedIdn.Idn);
                    host.Find<IoDefinitionCtrl>("ioDefinitionCtrl1").CurrentHardwareIOState = IoDefinitionCtrl.HardwareIOState.On;
                    Assert.Equal(1, bench.Drive.ReadRaw("HWDIO__u32OutputValues_Physical"));
                    host.Find<IoDefinitionCtrl>("ioDefinitionCtrl2").Polarity = Polarity.ActiveLow;
                    host.Find<Button>("button_Save").PerformClick();
                    Assert.Equal(2, bench.Drive.ReadRaw("HWDIO__biOutputPolarity"));
                    DriveBench.Until(() => host.Find<Bitmask>("bitmaskCtrl_DigitalOutputs").Value == 1);
                }
            }
        }

        internal static void Click(Control control) =>
            typeof(Control).GetMethod("OnClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(control, new object[] { EventArgs.Empty });

        /// <summary>The text the stand-in drive holds in a character array.</summary>
        internal static string Text(DriveBench bench, string name) =>
            new string(Enumerable.Range(0, 64).Select(i => (char)bench.Drive.ReadRaw(name, i)).TakeWhile(c => c != 0).ToArray());

        private static string Resources(string name) =>
            BelbeZa.MotionBench.Standard.Properties.Resources.ResourceManager.GetString(name);
    }
}
