using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using BelbeZa.MotionBench.Devices.Domain;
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
                Assert.Equal(1000, graph.Plots[1].GetYData().Max());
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
