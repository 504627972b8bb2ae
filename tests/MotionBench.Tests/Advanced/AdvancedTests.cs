using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Composition.Hosting;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using BelbeZa.MotionBench.Advanced.Presentation.Controls;
using BelbeZa.MotionBench.Advanced.Presentation.Views;
using BelbeZa.MotionBench.Common.Presentation.Views;
using BelbeZa.MotionBench.Devices.Applications.Services;
using BelbeZa.MotionBench.Foundation;
using BelbeZa.MotionBench.Infrastructure.Logging;
using CommonServiceLocator;
using LORREVEX.RT;
using MotionBench.Tests.Devices;
using MotionBench.Tests.Program;
using MotionBench.Tests.Standard;
using NationalInstruments.UI.WindowsForms;
using Xunit;

namespace MotionBench.Tests.Advanced
{
    /// <summary>
    /// The advanced mode's windows on a stand-in drive, made and fed as the shell does: dropped
    /// tree nodes and measurement items, the link's heartbeat polled on the window's thread.
    /// </summary>
    [Collection("Stand-in drives at 127.0.0.2 and 127.0.0.3")]
    public class AdvancedTests
    {
        [Fact]
        public void ExplorerShowsTheParametersByGroupSearchesAndEditsAValueOnDoubleClick()
        {
            using (var bench = new DriveBench("SoEDrive.xml"))
            using (var window = new ParameterExplorerWindow(bench.Devices))
            {
                ServiceLocator.SetLocatorProvider(() => new PageHost.ContainerLocator(bench.Container));
                window.Show();
                var tree = Find<TreeView>(window);
                var group = All(tree.Nodes).Single(x => x.Text == "Power");
                var node = group.Nodes.Cast<LORREVEX_TreeNodeObject>().Single(x => x.Text == "VCONT__s16Vdcb_Limit_Low");
                // Authority 1 of the settings: what needs another authority is not listed.
                Assert.DoesNotContain(All(tree.Nodes), x => x.Text == "ECSOESC__au16ScalingData_Position");

                Find<TextBox>(window).Text = "vdcb_limit";
                Assert.Equal(System.Drawing.Color.Aquamarine, node.BackColor);
                Assert.Equal(System.Drawing.Color.Aquamarine, group.BackColor);

                // Double-click opens the edit dialog; a value typed there (in V) goes to the drive on Return.
                tree.SelectedNode = node;
                using (ShellBench.When<Form_EditCharacteristic>(form =>
                {
                    form.ValueElement.ValueControl.Text = "41.5";
                    Invoke(form.ValueElement.ValueControl, "OnKeyDown", new KeyEventArgs(Keys.Return));
                    form.DialogResult = DialogResult.OK;
                }))
                {
                    Invoke(window, "TreeView1_MouseDoubleClick", tree, new MouseEventArgs(MouseButtons.Left, 2, 0, 0, 0));
                }

                Assert.Equal(415, bench.Drive.ReadRaw("VCONT__s16Vdcb_Limit_Low"));
                Assert.True(CalibrationWindow.DragDroppable(Drag(node)));
            }
        }

        [Fact]
        public void MeasurementListAddsDroppedParametersWithEventIndexAndEnableAndRemovesThem()
        {
            using (var bench = new DriveBench("SoEDrive.xml"))
            {
                var measurements = bench.Container.GetExportedValue<IMeasurementService>();
                var window = new MeasurementListWindow(measurements, bench.Container.GetExportedValue<IDisplayTypeProvider>());
                try
                {
                    window.Show();
                    Invoke(window, "Form_DragDrop", window, Drag(Node(bench, "DCM__as32MoveTbl_TargetPos")));
                    var item = measurements.LegacyMeasurements.Single();
                    Assert.Equal("DCM__as32MoveTbl_TargetPos", measurements.Measurements.Single().Parameter.Name);

                    var grid = Find<DataGridView>(window);
                    grid.CurrentCell = grid.Rows[0].Cells["Event"];
                    grid.BeginEdit(true);
                    ((ComboBox)grid.EditingControl).SelectedItem = "Task_3";
                    grid.EndEdit();
                    grid.CurrentCell = grid.Rows[0].Cells["Enable"];
                    grid.BeginEdit(true);
                    ((IDataGridViewEditingCell)grid.CurrentCell).EditingCellFormattedValue = false;
                    grid.EndEdit();
                    grid.CurrentCell = grid.Rows[0].Cells["Device"];
                    var indexX = (ToolStripComboBox)Find<ToolStrip>(window).Items["tscbX"];
                    Assert.True(indexX.Visible);
                    indexX.SelectedIndex = 5;
                    indexX.ComboBox.DataBindings[0].WriteValue();
                    Assert.Equal("Task_3", item.EventName);
                    Assert.Equal("4 ms", grid.Rows[0].Cells["Sample Rate"].FormattedValue);
                    Assert.False(item.IsEnabled);
                    Assert.Equal(5, item.IndexX);
                    Assert.Equal(5, measurements.Measurements.Single().Parameter.Index);

                    grid.Rows[0].Selected = true;
                    Invoke(grid, "ProcessDeleteKey", Keys.Delete);
                    Assert.Empty(measurements.LegacyMeasurements);
                    Assert.Empty(measurements.Measurements);
                }
                finally
                {
                    window.Close();
                }
            }
        }

        [Fact]
        public void GraphNumericAndRmsWindowsFollowTheMeasurement()
        {
            using (var bench = new DriveBench("SoEDrive.xml"))
            {
                var measurements = bench.Container.GetExportedValue<IMeasurementService>();
                var position = Measure(bench, measurements, "PEST_s32Position_Estim");
                var voltage = Measure(bench, measurements, "VCONT__s16Vdcb_Sense_Filtered");
                using (var graph = new GraphWindow(measurements))
                using (var numeric = new NumericWindow(measurements))
                using (var rms = new RmsWindow(measurements))
                {
                    graph.Show();
                    numeric.Show();
                    rms.Show();
                    graph.Form_DragDrop(graph, Drag(position));
                    graph.Form_DragDrop(graph, Drag(voltage));
                    numeric.AddMeasurementItem(position, null, true);
                    rms.Form_DragDrop(rms, Drag(position));

                    var plot = Find<ScatterGraph>(graph);
                    Assert.Equal(2, plot.YAxes.Count);
                    Assert.Same(plot.YAxes[1], plot.Plots[1].YAxis);

                    measurements.Start();
                    DriveBench.Until(() =>
                    {
                        bench.Device.BaseDevice.rtLink.PollUpdateMeasurements();
                        return plot.Plots[0].GetXData().Length > 50;
                    });
                    measurements.Stop();
                    bench.Device.BaseDevice.rtLink.PollUpdateMeasurements();

                    Assert.Equal(position.cachedValue.ToString("PHYSUNITS", null), Find<TextBox>(numeric).Text);
                    var values = plot.Plots[0].GetYData();
                    var rmsRow = Find<DataGridView>(rms).Rows[0];
                    Assert.Equal(values.Length, Convert.ToInt32(rmsRow.Cells[2].Value));
                    Assert.StartsWith(Math.Sqrt(values.Average(x => x * x)).ToString("G6"), (string)rmsRow.Cells[1].Value);

                    // Zoom in both directions; the single cursor reads the plot where it is moved.
                    var buttons = Find<ToolStrip>(graph, "toolStrip1").Items;
                    buttons["toolStripButton_ZoomXY"].PerformClick();
                    Assert.True(plot.InteractionMode.HasFlag(NationalInstruments.UI.GraphInteractionModes.ZoomY));
                    buttons["toolStripButton_CursorMode_Single"].PerformClick();
                    Assert.True(plot.Cursors[0].Visible);
                    plot.Cursors[0].XPosition = plot.Plots[0].GetXData()[10];
                    graph.GraphWindow_AfterMove(plot.Cursors[0], null);
                    Assert.Contains(position.CurrentDataPoint, values.Skip(8).Take(4));
                    plot.Cursors[0].XPosition = plot.Plots[0].GetXData().Last();
                    graph.GraphWindow_AfterMove(plot.Cursors[0], null);
                    Assert.Equal(values.Last(), position.CurrentDataPoint);
                }
            }
        }

        [Fact]
        public void CalibrationAndMatrixWindowsEditDroppedParametersOnTheDrive()
        {
            using (var bench = new DriveBench("SoEDrive.xml"))
            using (var calibration = new CalibrationWindow(bench.Devices, bench.Container.GetExportedValue<IDisplayTypeProvider>()))
            using (var matrix = new MatrixWindow(bench.Devices))
            {
                calibration.Show();
                matrix.Show();
                double initial = bench.Drive.ReadRaw("VCONT__s16Vdcb_Limit_High");
                calibration.Form_DragDrop(calibration, Drag(Node(bench, "VCONT__s16Vdcb_Limit_High")));
                var element = Find<DataViewElement>(calibration);
                element.IncreaseValue();
                element.IncreaseValue();
                Assert.Equal(initial + 20, bench.Drive.ReadRaw("VCONT__s16Vdcb_Limit_High"));
                // The previous values, newest first after the value first read; reset goes back to that.
                var history = ((ToolStripMenuItem)element.ValueControl.ContextMenuStrip.Items["tsmiValHistory"]).DropDownItems;
                Assert.Equal(new[] { "800.0", "", "802.0", "801.0" }, history.Cast<ToolStripItem>().Select(x => x.Text));
                element.ResetValue();
                Assert.Equal(initial, bench.Drive.ReadRaw("VCONT__s16Vdcb_Limit_High"));

                matrix.MatrixWindow_DragDrop(matrix, Drag(Node(bench, "HWDIO__au16Output_Idn")));
                var grid = Find<DataGridView>(matrix);
                grid.CurrentCell = grid.Rows[0].Cells[3];
                grid.BeginEdit(false);
                grid.EditingControl.Text = "32939";
                grid.EndEdit();
                Assert.Equal(32939, bench.Drive.ReadRaw("HWDIO__au16Output_Idn", 2));
                grid.ClearSelection();
                grid.Rows[0].Cells[2].Selected = true;
                grid.Rows[0].Cells[3].Selected = true;
                matrix.CopySelectionToClipboard();
                Assert.Equal("0\t32939", Clipboard.GetText().Trim());
            }
        }

        [Fact]
        public void WindowsKeepTheirContentsInTheWorkspace()
        {
            using (var bench = new DriveBench("SoEDrive.xml"))
            {
                var measurements = bench.Container.GetExportedValue<IMeasurementService>();
                var displayType = bench.Container.GetExportedValue<IDisplayTypeProvider>();
                var position = Measure(bench, measurements, "PEST_s32Position_Estim");
                var document = new System.Xml.XmlDocument();
                document.LoadXml("<application/>");
                BaseWindow[] windows =
                {
                    new CalibrationWindow(bench.Devices, displayType), new GraphWindow(measurements),
                    new MatrixWindow(bench.Devices), new RmsWindow(measurements),
                };
                ((CalibrationWindow)windows[0]).AddCharacteristic(bench.Device.BaseDevice.rtCharacteristics["DCM__as32MoveTbl_TargetPos"], 3);
                ((GraphWindow)windows[1]).AddMeasurementItem(position);
                ((MatrixWindow)windows[2]).AddCharacteristic(bench.Device.BaseDevice.rtCharacteristics["HWDIO__au16Output_Idn"]);
                ((RmsWindow)windows[3]).AddMeasurementItem(position);
                // A colour with no name of its own is saved by its ARGB value.
                var colour = System.Drawing.Color.FromArgb(255, 128, 64, 32);
                position.Colour = colour;
                ((GraphWindow)windows[1]).GraphSignalList[0].UpdatePlotStyle();
                foreach (var window in windows)
                {
                    window.StoreState(document.DocumentElement.AppendChild(document.CreateElement("form")));
                    window.Dispose();
                }

                // As the shell opens a workspace: each window made from its class name, then its state loaded.
                var program = new CompositionContainer(new AssemblyCatalog(typeof(BaseWindow).Assembly), bench.Container);
                var forms = document.DocumentElement.SelectNodes("form").Cast<System.Xml.XmlNode>().ToList();
                var loaded = forms.Select(x => (BaseWindow)program.GetExportedValue<object>(x.SelectSingleNode("className").InnerText)).ToList();
                for (int i = 0; i < forms.Count; i++)
                {
                    loaded[i].LoadState(forms[i]);
                }

                Assert.Equal("Stand-in SoE drive.DCM__as32MoveTbl_TargetPos[3]", Find<DataViewElement>(loaded[0]).NameLabel.Text);
                Assert.Empty(((CalibrationWindow)loaded[0]).MissingDataList);
                Assert.Same(position, ((GraphWindow)loaded[1]).GraphSignalList[0].RtMeasurementItem);
                Assert.Equal(colour.ToArgb(), position.Colour.ToArgb());
                Assert.Equal("Stand-in SoE drive.HWDIO__au16Output_Idn", Find<DataGridView>(loaded[2]).Rows[0].Cells[0].Value);
                Assert.Equal(position.Display_name, Find<DataGridView>(loaded[3]).Rows[0].Cells[0].Value);

                // A characteristic of a drive that is not there is reported missing.
                forms[0].SelectSingleNode("item/device").InnerText = "Other drive";
                var calibration = new CalibrationWindow(bench.Devices, displayType);
                calibration.LoadState(forms[0]);
                Assert.Equal("Other drive", calibration.MissingDataList.Single().SelectSingleNode("device").InnerText);
                foreach (var window in loaded.Append(calibration))
                {
                    window.Dispose();
                }

                program.Dispose();
            }
        }

        [Fact]
        public void EventLogShowsLoggedMessages()
        {
            var watcher = new LogWatcher { Layout = new log4net.Layout.PatternLayout("%message") };
            log4net.Config.BasicConfigurator.Configure(watcher);
            using (var window = new EventLogWindow())
            {
                window.Show();
                Slf.LoggerService.GetLogger().Info("Loading advanced mode");
                DriveBench.Until(() => Find<ListBox>(window).Items.Cast<string>().Any(x => x.EndsWith("Loading advanced mode")));
            }
        }

        [Fact]
        public void SaveBuffersReachesTheTdmsLicenceCheckAndReportsTheFailure()
        {
            using (var bench = new DriveBench("SoEDrive.xml"))
            {
                var measurements = bench.Container.GetExportedValue<IMeasurementService>();
                Measure(bench, measurements, "PEST_s32Position_Estim");
                measurements.BufferToFile = true;
                measurements.Start();
                DriveBench.Until(() => measurements.LegacyMeasurements[0].rtMeasurementItemBuffer.GetBufferAsPhysical().Length > 20);
                measurements.Stop();

                var file = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".tdms");
                using (var dialog = new SaveBuffersDialog(measurements))
                {
                    // As the shell's Save Buffers runs it: in a progress box, Abort when writing failed.
                    Assert.Equal(DialogResult.Abort, ProgressBox.Show(null, (s, e) => dialog.Save(s, e, file), true, false));
                    Assert.Throws<LicenseException>(() => dialog.Save(null, new DoWorkEventArgs(null), file));
                }

                Assert.False(File.Exists(file));
            }
        }

        private static LORREVEX_RTMeasurementItem Measure(DriveBench bench, IMeasurementService measurements, string name)
        {
            // As the measurement list does with a dropped parameter, on the event of 4 ms.
            var item = new LORREVEX_RTMeasurementItem(bench.Device.BaseDevice.rtCharacteristics[name]);
            item.EventName = "Task_3";
            measurements.LegacyMeasurements.Add(item);
            return item;
        }

        private static LORREVEX_TreeNodeObject Node(DriveBench bench, string name) =>
            new LORREVEX_TreeNodeObject(name, bench.Device.BaseDevice.dbDevice.dbCharacteristics[name]);

        private static DragEventArgs Drag(object data) =>
            new DragEventArgs(new DataObject(data), 0, 0, 0, DragDropEffects.Copy, DragDropEffects.Copy);

        private static T Find<T>(Control parent, string name = null) where T : Control =>
            All(parent).OfType<T>().First(x => name == null || x.Name == name);

        private static IEnumerable<Control> All(Control parent) =>
            parent.Controls.Cast<Control>().SelectMany(x => new[] { x }.Concat(All(x)));

        private static IEnumerable<TreeNode> All(TreeNodeCollection nodes) =>
            nodes.Cast<TreeNode>().SelectMany(x => new[] { x }.Concat(All(x.Nodes)));

        private static object Invoke(object target, string method, params object[] arguments) =>
            target.GetType().GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(target, arguments);
    }
}
