using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using BelbeZa.MotionBench.Devices.Domain;
using BelbeZa.MotionBench.Standard.Domain;
using BelbeZa.MotionBench.Standard.Domain.DataLogger;
using BelbeZa.MotionBench.Standard.Presentation.Controls.PropertyGrid;
using BelbeZa.MotionBench.Standard.Presentation.Views;
using MotionBench.Tests.Devices;
using MotionBench.Tests.Standard;
using NationalInstruments.UI;
using NationalInstruments.UI.WindowsForms;
using Xunit;
using static MotionBench.Tests.Standard2.TuningAndPlotPagesTests;

namespace MotionBench.Tests.Standard2
{
    /// <summary>The data logger and motor configuration pages, opened as the main window opens them, against the stand-in SoE drive.</summary>
    [Collection("Stand-in drives at 127.0.0.2 and 127.0.0.3")]
    public class DataLoggerAndMotorPagesTests
    {
        [Fact]
        public void DataLoggerTriggerExportImportAndCapture()
        {
            using (var bench = new DriveBench("SoEDrive.xml"))
            using (var host = new PageHost(bench, typeof(DataLoggerConfigurationPage)))
            {
                Assert.True(bench.Device.TrySetWriteAccess(DriveWriteAccess.Full));
                var page = (DataLoggerConfigurationPage)host.Page;
                Set(page, "OSDL_u16Trigger_IDN", 33050.0);
                Set(page, "TriggerIDNIndex", 1);
                Set(page, "OSDL_s32Trigger_Value", 0.5);
                Set(page, "ComparisonType", ComparisonType.GreaterThan);
                Set(page, "OSDL_au16DataLog_VarsList0", 33050.0);
                Set(page, "OSDL_au16DataLog_VarsList1", 33006.0);
                Click(page, "Apply");
                Assert.Equal(33050, bench.Drive.ReadRaw("OSDL_u16Trigger_IDN"));
                Assert.Equal(500, bench.Drive.ReadRaw("OSDL_s32Trigger_Value"));
                Assert.Equal(33006, bench.Drive.ReadRaw("OSDL_au16DataLog_VarsList", 1));
                Assert.Equal((1 << 4) | (int)ComparisonType.GreaterThan, bench.Drive.ReadRaw("OSDL_biDataLog_ControlWord"));

                var file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xml");
                try
                {
                    Dialogs.Answer(DialogResult.OK, file);
                    Click(page, "Export");
                    bench.Drive.WriteRaw("OSDL_au16DataLog_VarsList", 0, 1);
                    bench.Drive.WriteRaw("OSDL_biDataLog_ControlWord", 0);
                    Dialogs.Answer(DialogResult.OK, file);
                    Click(page, "Import");
                    Assert.Equal(33006, bench.Drive.ReadRaw("OSDL_au16DataLog_VarsList", 1));
                    Assert.Equal((1 << 4) | (int)ComparisonType.GreaterThan, bench.Drive.ReadRaw("OSDL_biDataLog_ControlWord"));
                    Assert.Equal(ComparisonType.GreaterThan, page.Properties["ComparisonType"].GetValue(page.Properties));
                }
                finally
                {
                    File.Delete(file);
                }

                Click(page, BelbeZa.MotionBench.Standard.Properties.Resources.LabelCapture);
                var graph = Find<WaveformGraph>(page);
                Assert.Equal(2, graph.Plots.Count);
                Assert.All(graph.Plots.Cast<XYPlot>(), x => Assert.Equal(2048, x.GetYData().Length));
                Assert.Equal(1, graph.Plots[1].GetYData().Max());
            }
        }

        [Fact]
        public void MotorLibraryListsAddsEditsWritesAndResolvesConflicts()
        {
            var library = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "BelbeZa", "MotionBench", "Motors");
            Directory.CreateDirectory(library);
            File.Delete(Path.Combine(library, "Std2 test motor.amm"));
            var before = Directory.GetFiles(library, "*.amm");
            var repository = new MotorFileRepository();
            var stored = Motor.CreateMotor(MotorType.RotaryMotor);
            stored.Name = "Std2 test motor";
            stored.Parameters.Single(x => x.Name == "MCTH__s32Motor_IContinuous").Value = 0.8;
            repository.Add(stored);
            repository.SaveChanges();
            try
            {
                using (var bench = new DriveBench("SoEDrive.xml"))
                {
                    Assert.True(bench.Device.TrySetWriteAccess(DriveWriteAccess.Full));
                    // The drive's motor is not in the library: the page offers to import it.
                    Dialogs.Answer(DialogResult.No);
                    using (var host = new PageHost(bench, typeof(MotorConfigurationPage)))
                    {
                        var page = (MotorConfigurationPage)host.Page;
                        var list = Find<ListBox>(page);
                        Motor Listed(string name) => list.Items.Cast<Motor>().Single(x => x.Name == name);

                        // A motor that differs from the drive: Yes in the conflict dialog writes it.
                        Dialogs.Answer(DialogResult.Yes);
                        list.SelectedItem = Listed(stored.Name);
                        Assert.Equal(800, bench.Drive.ReadRaw("MCTH__s32Motor_IContinuous"));

                        Click(page, "New");
                        var custom = page.SelectedMotor;
                        var grid = (DynamicPropertyCollection)Find<PropertyGrid>(page).SelectedObject;
                        grid["MCTH__s32Motor_IContinuous"].SetValue(grid, 1.5);
                        Click(page, "Apply");
                        Assert.Equal(1500, bench.Drive.ReadRaw("MCTH__s32Motor_IContinuous"));
                        Assert.Equal(20, bench.Drive.ReadRaw("MCPOS_u32EncoderLinearResolution_Motor"));
                        Assert.Contains(">1.5<", File.ReadAllText(Path.Combine(library, custom.Name + ".amm")));

                        // No imports the drive's motor as a new one.
                        Dialogs.Answer(DialogResult.No);
                        list.SelectedItem = Listed(stored.Name);
                        Assert.Equal(before.Length + 3, new MotorFileRepository().GetAll().Count());
                        Assert.Equal(1.5, (double)page.SelectedMotor.Parameters.Single(x => x.Name == "MCTH__s32Motor_IContinuous").Value, 6);
                    }
                }
            }
            finally
            {
                foreach (var file in Directory.GetFiles(library, "*.amm").Except(before))
                {
                    File.Delete(file);
                }
            }
        }

        /// <summary>Sets a property of the page's grid; the grid may be built again after it.</summary>
        private static void Set(DataLoggerConfigurationPage page, string name, object value)
        {
            page.Properties[name].SetValue(page.Properties, value);
            Application.DoEvents();
        }
    }
}
