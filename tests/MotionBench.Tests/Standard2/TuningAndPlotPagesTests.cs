using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using BelbeZa.MotionBench.Devices.Domain;
using BelbeZa.MotionBench.Standard.Presentation.Controls.PropertyGrid;
using BelbeZa.MotionBench.Standard.Presentation.Views;
using MotionBench.Tests.Devices;
using MotionBench.Tests.Standard;
using NationalInstruments.UI;
using NationalInstruments.UI.WindowsForms;
using Xunit;
using Resources = BelbeZa.MotionBench.Standard.Properties.Resources;

namespace MotionBench.Tests.Standard2
{
    /// <summary>The tuning and graph pages, each opened as the main window opens it, against the stand-in SoE drive.</summary>
    [Collection("Stand-in drives at 127.0.0.2 and 127.0.0.3")]
    public class TuningAndPlotPagesTests
    {
        [Fact]
        public void CurrentStepStimulatesPlotsCapturesAndSaves()
        {
            using (var bench = new DriveBench("SoEDrive.xml"))
            {
                Assert.True(bench.Device.TrySetWriteAccess(DriveWriteAccess.Full));
                using (var host = new PageHost(bench, typeof(CurrentControllerTuningPage)))
                {
                    var mode = ((PageModePage)host.Page).Mode;
                    Assert.Equal(64, bench.Drive.ReadRaw("OSSTIM_u16SamplePeriodFactor"));

                    // Offset and step (0.4 A + 0.3 A) exceed the motor's 0.5 A until the offset is lowered.
                    var properties = (DynamicPropertyCollection)mode.Properties;
                    properties["ICONT_as32Idq_Cmd_Additive1"].SetValue(properties, 0.1);
                    Assert.Equal(100, bench.Drive.ReadRaw("ICONT_as32Idq_Cmd_Additive", 1));

                    Dialogs.Answer(DialogResult.OK);
                    Click(host.Page, Resources.LabelStart);
                    Assert.Equal(1 | 4 | 16, bench.Drive.ReadRaw("OSSTIM_biStimulus_ControlWord"));
                    var live = Graph<ScatterGraph>(mode.ActiveView);
                    DriveBench.Until(() => live.Plots.Cast<XYPlot>().All(x => x.GetXData().Length > 20));
                    // The stand-in's stimulus ends at once: the tuning mode is left and the drive disabled.
                    DriveBench.Until(() => !mode.IsRunning && bench.Drive.ReadRaw("ICONT_biIContTuningMode_ProcCmd") == 0);

                    Click(host.Page, Resources.LabelCapture);
                    var capture = Graph<WaveformGraph>(mode.ActiveView);
                    Assert.All(capture.Plots.Cast<XYPlot>(), x => Assert.Equal(2048, x.GetYData().Length));
                    Assert.Equal(1, capture.Plots[0].GetYData().Max());
                    Assert.Equal(-1, capture.Plots[0].GetYData().Min());
                    Assert.Equal(33050, bench.Drive.ReadRaw("OSDL_au16DataLog_VarsList", 0));

                    var folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName;
                    try
                    {
                        Dialogs.Answer(DialogResult.OK, folder);
                        Click(host.Page, "Save");
                        var files = Directory.GetFiles(folder, "*.dat").OrderBy(x => x).ToArray();
                        Assert.Equal(2, files.Length);
                        Assert.EndsWith("_commanded_current.dat", files[0]);
                        Assert.Equal(2048, File.ReadAllLines(files[1]).Length);
                    }
                    finally
                    {
                        Directory.Delete(folder, true);
                    }
                }
            }
        }

        [Fact]
        public void VelocityStepWritesItsDefaultsStrokesAndCaptures()
        {
            using (var bench = new DriveBench("SoEDrive.xml"))
            {
                Assert.True(bench.Device.TrySetWriteAccess(DriveWriteAccess.Full));
                using (var host = new PageHost(bench, typeof(VelocityControllerTuningPage)))
                {
                    var mode = ((PageModePage)host.Page).Mode;
                    // Bit 0 of the stroking control word is one of the defaults; 12 is written first.
                    Assert.Equal(12 | 1, bench.Drive.ReadRaw("DCS__biControlWord"));
                    Assert.Equal(1, bench.Drive.ReadRaw("OSDL_s32Trigger_Value"));
                    Assert.Equal(400, bench.Drive.ReadRaw("DCS__u16StrokingDelay_Positive"));

                    Dialogs.Answer(DialogResult.OK);
                    Click(host.Page, Resources.LabelStart);
                    DriveBench.Until(() => bench.Drive.ReadRaw("DCS__biDCS_ProcCmd") == 3);
                    var live = Graph<ScatterGraph>(mode.ActiveView);
                    DriveBench.Until(() => live.Plots.Cast<XYPlot>().All(x => x.GetXData().Length > 20));

                    Click(host.Page, Resources.LabelCapture);
                    Assert.All(Graph<WaveformGraph>(mode.ActiveView).Plots.Cast<XYPlot>(), x => Assert.Equal(2048, x.GetYData().Length));
                }
            }
        }

        [Theory]
        [InlineData(typeof(ChartsPage))]
        [InlineData(typeof(DqAlignmentPage))]
        [InlineData(typeof(CircleGraphPage))]
        public void PlotFrameShowsTheDrivesSignalsAndZooms(Type pageType)
        {
            using (var bench = new DriveBench("SoEDrive.xml"))
            using (var host = new PageHost(bench, pageType))
            {
                var frame = Find<PlotFrame>(host.Page);
                var graph = Graph<ScatterGraph>((Control)frame.CurrentPlotPage);
                int Points() => graph.Plots.Cast<XYPlot>().Sum(x => x.GetXData().Length);
                var points = Points();
                DriveBench.Until(() => Points() > points + 50);

                var tools = (ToolStrip)frame.Controls["toolStrip"];
                double Height() => graph.YAxes[0].Range.Interval;
                var height = Height();
                tools.Items["buttonZoomIn"].PerformClick();
                Assert.True(Height() < height * 0.9);
                tools.Items["buttonZoomFit"].PerformClick();
                tools.Items["buttonZoomOut"].PerformClick();
                Assert.True(Height() > height * 1.1);

                tools.Items["buttonShowCursor"].PerformClick();
                Assert.True(frame.CursorVisible);
                Assert.All(graph.Cursors.Cast<XYCursor>(), x => Assert.True(x.Visible));

                tools.Items["buttonFullView"].PerformClick();
                Assert.All(frame.PlotPages, x => Assert.True(x.FullView));
            }
        }

        internal static void Click(Control page, string text) =>
            Find<ToolStrip>(page, x => x.Items.Cast<ToolStripItem>().Any(y => y.Text == text)).Items.Cast<ToolStripItem>().Single(x => x.Text == text).PerformClick();

        internal static T Graph<T>(Control view) where T : Control => Find<T>(view);

        internal static T Find<T>(Control parent, Func<T, bool> match = null) where T : Control =>
            parent.Controls.Cast<Control>().Select(x => x as T != null && (match == null || match((T)x)) ? (T)x : Find(x, match)).FirstOrDefault(x => x != null);
    }
}
