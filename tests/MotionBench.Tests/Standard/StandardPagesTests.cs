using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Composition.Hosting;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using BrightIdeasSoftware;
using BelbeZa.MotionBench.Devices.Applications.Services;
using BelbeZa.MotionBench.Devices.Domain;
using BelbeZa.MotionBench.ExportPlugin;
using BelbeZa.MotionBench.Standard.Presentation.Views.LoadSaveParameters;
using BelbeZa.MotionBench.Standard.Domain;
using BelbeZa.MotionBench.Standard.Models;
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
                    Assert.Equal("SIM-SOE-0001", properties[Resources("LabelSerialNumber")].GetValue(properties));
                    Assert.Equal("Northwind Drives (0x0505)", properties[Resources("LabelVendorId")].GetValue(properties));

                    properties["VER__au8DriveIdentifier"].SetValue(properties, "Axis 7");
                    Assert.Equal("Axis 7", bench.Device.Name);
                    Assert.Equal("Axis 7", Text(bench, "VER__au8DriveIdentifier"));
                }
            }
        }

        [Fact]
        public void PageTreeOfEachKindOfDriveWithIoPagesOnlyForProductsWithIo()
        {
            using (var bench = new DriveBench("SoEDrive.xml"))
            {
                var tree = Provider().GetPages(bench.Device, null).ToList();
                Assert.Equal(new[] { "MotorControl", "ServoControl", "Graphs", "Miscellaneous", "Standalone" }.Select(Page), tree.Select(x => x.Text));
                Assert.Equal(
                    new[] { typeof(ParameterAccessPage), typeof(LoadSaveParametersPage), typeof(DataLoggerConfigurationPage), typeof(AnalogConfigurationPage), typeof(IOConfigurationPage) },
                    tree[3].Nodes.Select(x => x.Type));
                Assert.Equal(new[] { typeof(DriveControlledMovesPage), typeof(DchOperationModePage), typeof(DcsOperationModePage) }, tree[4].Nodes.Select(x => x.Type));

                // Every page of the tree is made as the main window makes it.
                foreach (var type in tree.SelectMany(x => x.Nodes.Concat(new[] { x })).Select(x => x.Type).Distinct())
                {
                    using (var page = Activator.CreateInstance(type) as Page)
                    {
                        Assert.NotNull(page);
                    }
                }
            }

            using (var bench = new DriveBench("CoEDrive.xml"))
            {
                var tree = Provider().GetPages(bench.Device, null).ToList();
                Assert.Equal(new[] { "MotorControl", "ServoControl", "Graphs", "ModesOfOperation", "Miscellaneous" }.Select(Page), tree.Select(x => x.Text));
                Assert.Equal(new[] { typeof(DchOperationModePage), typeof(PpmOperationModePage), typeof(PvmOperationModePage), typeof(DriveControlledMovesPage) }, tree[3].Nodes.Select(x => x.Type));
                Assert.Contains(typeof(IOConfigurationPage), tree[4].Nodes.Select(x => x.Type));
            }

            // A product without I/O (product code 40) gets neither I/O page.
            var description = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xml");
            File.WriteAllText(description, File.ReadAllText(Path.Combine(DriveBench.Root(), "stubs", "DriveSimulator", "Drives", "SoEDrive.xml")).Replace("<product_code>48</product_code>", "<product_code>40</product_code>"));
            using (var bench = new DriveBench(description))
            {
                var misc = Provider().GetPages(bench.Device, null).ElementAt(3);
                Assert.DoesNotContain(misc.Nodes, x => x.Type == typeof(IOConfigurationPage) || x.Type == typeof(AnalogConfigurationPage));
            }

            File.Delete(description);
        }

        [Fact]
        public void GuidedConfigurationOffersItsStatesAndWritesTheChosenOne()
        {
            using (var bench = new DriveBench("SoEDrive.xml"))
            {
                var provider = Provider();
                Assert.Empty(provider.GetUserStates(bench.Device));

                Assert.True(bench.Device.TrySetWriteAccess(DriveWriteAccess.Full));
                var states = provider.GetUserStates(bench.Device).ToList();
                Assert.Equal(new[] { "Velocity control", "Standalone homing", "Gantry guided configuration" }, states.Select(x => x.ToString()));

                bench.Drive.WriteRaw("NC_en16OperatingMode_Primary", 3);
                Assert.True(provider.SetUserState(bench.Device, states[0]));
                Assert.Equal(2, bench.Drive.ReadRaw("NC_en16OperatingMode_Primary"));
                Assert.Equal(2, bench.Drive.ReadRaw("NC_en16OperatingMode_Secondary1"));
                Assert.Equal(
                    new[] { "1 - Digital I/O", "2 - Drive controlled homing", "3 - Load / save parameters" },
                    provider.GetPages(bench.Device, states[1]).Select(x => x.Text));
            }

            // Not offered where its product code is listed as unsupported.
            using (var bench = new DriveBench("CoEDrive.xml"))
            {
                Assert.True(bench.Device.TrySetWriteAccess(DriveWriteAccess.Full));
                Assert.DoesNotContain("Standalone homing", Provider().GetUserStates(bench.Device).Select(x => x.ToString()));
            }
        }

        /// <summary>The page provider as MEF exports it from the Standard module.</summary>
        private static IPageProvider Provider() =>
            new CompositionContainer(new AssemblyCatalog(typeof(IPageProvider).Assembly)).GetExportedValues<IPageProvider>().Single();

        private static string Page(string name) => Resources(name + "PageName");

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

        [Fact]
        public void OperationModesShowTheirParametersRunOnTheDriveAndFollowTheStatus()
        {
            using (var bench = new DriveBench("SoEDrive.xml"))
            {
                Assert.True(bench.Device.TrySetWriteAccess(DriveWriteAccess.Full));
                using (var host = new PageHost(bench, typeof(DchOperationModePage)))
                {
                    var properties = (DynamicPropertyCollection)host.Find<PropertyGrid>("propertyGrid").SelectedObject;
                    Assert.Equal(10.0, properties["DCH__s32HomingVelocity"].GetValue(properties));

                    // The trigger picker: homing is started by input 3, active low.
                    var function = properties[Resources("DigitalInput")].GetValue(properties);
                    new DigitalInputSelectionUIEditor().EditValue(null, new PickInput(3), function);
                    Assert.Equal(32791, bench.Drive.ReadRaw("DCSM__au16InputTrigger_Idn", 2));
                    Assert.Equal(4, (int)bench.Drive.ReadRaw("HWDIO__biInputPolarity"));

                    host.Find<Button>("buttonRun").PerformClick();
                    DriveBench.Until(() => bench.Drive.ReadRaw("DCH__biDCH_ProcCmd") == 3);
                    bench.Drive.WriteRaw("DCH__en16MainState", 2);
                    var status = host.Find<ObjectListView>("listView_Measurments");
                    DriveBench.Until(() => ((MeasurmentData)status.GetModelObject(0)).DisplayValue == "Homed");
                    host.Find<Button>("buttonRun").PerformClick();
                    Assert.Equal(0, bench.Drive.ReadRaw("DCH__biDCH_ProcCmd"));
                }
            }

            using (var bench = new DriveBench("CoEDrive.xml"))
            {
                Assert.True(bench.Device.TrySetWriteAccess(DriveWriteAccess.Full));
                var measurements = bench.Container.GetExportedValue<IMeasurementService>();
                using (var host = new PageHost(bench, typeof(PpmOperationModePage)))
                {
                    host.Find<Button>("buttonRun").PerformClick();
                    DriveBench.Until(() => ((int)bench.Drive.ReadRaw("CIA__biControlWord") & 0x10) != 0);
                    host.Find<Button>("buttonRun").PerformClick();
                    Assert.False(measurements.IsRunning);
                }

                // Nothing the closed page plotted is sampled while the next page opens.
                Assert.Empty(measurements.Measurements);
                using (var host = new PageHost(bench, typeof(PvmOperationModePage)))
                {
                    var properties = (DynamicPropertyCollection)host.Find<PropertyGrid>("propertyGrid").SelectedObject;
                    properties["CIAPC__u32MaxProfileVelocity"].SetValue(properties, 750.0);
                    Assert.Equal(750000, bench.Drive.ReadRaw("CIAPC__u32MaxProfileVelocity"));

                    // Run sets the operation mode bit of the control word; the status word follows.
                    host.Find<Button>("buttonRun").PerformClick();
                    DriveBench.Until(() => ((int)bench.Drive.ReadRaw("CIA__biControlWord") & 0x10) != 0);
                    bench.Drive.WriteRaw("CIA__biStatusWord", 0x1637);
                    var status = host.Find<ObjectListView>("listView_Measurments");
                    DriveBench.Until(() => Equals(((MeasurmentData)status.GetModelObject(0)).Value, (double)0x1637));
                    host.Find<Button>("buttonRun").PerformClick();
                    Assert.Equal(0, (int)bench.Drive.ReadRaw("CIA__biControlWord") & 0x10);
                }
            }
        }

        [Fact]
        public void SoEScalingShowsTheDrivesScalingAndAppliesIt()
        {
            // The CoE page tree has the same page, on the CoE drive's scaling parameters.
            foreach (var drive in new[] { "SoEDrive.xml", "CoEDrive.xml" })
            using (var bench = new DriveBench(drive))
            {
                Assert.True(bench.Device.TrySetWriteAccess(DriveWriteAccess.Full));
                using (var host = new PageHost(bench, typeof(SoEScalingPage)))
                using (var boxes = MessageBoxes.Watch())
                {
                    var properties = (DynamicPropertyCollection)host.Find<PropertyGrid>("propertyGrid1").SelectedObject;
                    var positionMethod = properties[Resources("PositionScalingMethodLabel")];
                    Assert.Equal(SoEScalingTypes.Linear, properties[Resources("ScalingTypeLabel")].GetValue(properties));
                    Assert.Equal(SoEScalingMethods.PreferredScaling, positionMethod.GetValue(properties));
                    Assert.Equal(-7.0, properties["ECSOESC__s16Scale_Position_LinExp"].GetValue(properties));
                    Assert.False(((BrowsableAttribute)properties["ECSOESC__s16Scale_Position_LinExp"].Attributes[typeof(BrowsableAttribute)]).Browsable);

                    // Parameter scaling shows the factor and exponent; Apply writes the type and runs the command.
                    positionMethod.SetValue(properties, SoEScalingMethods.ParameterScaling);
                    Assert.True(((BrowsableAttribute)properties["ECSOESC__s16Scale_Position_LinExp"].Attributes[typeof(BrowsableAttribute)]).Browsable);
                    Click(host.Find<LinkLabel>("linkLabelAccelerationScaling"));
                    Assert.Equal(9, bench.Drive.ReadRaw("ECSOESC__biScale_Position_Type"));
                    Assert.Empty(boxes);
                }
            }
        }

        [Fact]
        public void LoadSaveParametersToFileToDriveAndDefaults()
        {
            using (var bench = new DriveBench("SoEDrive.xml"))
            {
                Assert.True(bench.Device.TrySetWriteAccess(DriveWriteAccess.Full));
                var file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xml");
                var xml = new ExportPluginDiscoveryService(bench.Device).GetExportPlugins().ToList().FindIndex(x => x.FileExtension == "xml");
                bench.Drive.WriteRaw("VCONT__s16Vdcb_Limit_Low", 4500);
                using (var host = new PageHost(bench, typeof(LoadSaveParametersPage)))
                {
                    using (var boxes = MessageBoxes.Watch(DialogResult.OK, MessageBoxes.FileDialog(file, xml), MessageBoxes.Press<SaveToFileDialog>("buttonOk")))
                    {
                        Click(host.Find<LinkLabel>("linkLabelSaveToFile"));
                        Assert.Contains("were saved", boxes.Single());
                    }

                    bench.Drive.WriteRaw("VCONT__s16Vdcb_Limit_Low", 4000);
                    using (var boxes = MessageBoxes.Watch(DialogResult.OK, MessageBoxes.FileDialog(file, xml)))
                    {
                        Click(host.Find<LinkLabel>("linkLabelRestoreFromFile"));
                        Assert.Contains("restored successfully", boxes.Single());
                        Assert.Equal(4500, bench.Drive.ReadRaw("VCONT__s16Vdcb_Limit_Low"));
                    }

                    // A file of another device: its parameters are unknown to this drive.
                    File.WriteAllText(file, Regex.Replace(File.ReadAllText(file).Replace(bench.Device.Name, "Other drive"), @"Index>\d+<", "Index>65001<"));
                    using (var boxes = MessageBoxes.Watch(DialogResult.OK, MessageBoxes.FileDialog(file, xml), MessageBoxes.Press<BelbeZa.MotionBench.ExportPlugin.Db.RestoreFromFileDialog>("buttonOk")))
                    {
                        Click(host.Find<LinkLabel>("linkLabelRestoreFromFile"));
                        Assert.Contains("error was encountered whilst attempting to restore", boxes.Single());
                    }

                    // To the drive: all storable parameters but the first are selected and stored.
                    var all = (int)bench.Drive.ReadRaw("OSNVP_u16OperationalDataList_All_PgmLen");
                    using (var boxes = MessageBoxes.Watch(DialogResult.OK, MessageBoxes.Form<SaveToDriveDialog>(d =>
                    {
                        ((CheckedListBox)d.Controls.Find("listParameters", true).Single()).SetItemChecked(0, false);
                        ((Button)d.Controls.Find("buttonSave", true).Single()).PerformClick();
                    })))
                    {
                        Click(host.Find<LinkLabel>("linkLabelSaveToDrive"));
                        Assert.Empty(boxes);
                    }

                    Assert.Equal(all - 1, bench.Drive.ReadRaw("OSNVP_u16OperationalDataList_Selected_PgmLen"));
                    Assert.Equal(bench.Drive.ReadRaw("OSNVP_au16OperationalDataList_All", 1), bench.Drive.ReadRaw("OSNVP_au16OperationalDataList_Selected", 0));

                    bench.Drive.WriteRaw("OSNVP_u16OperationalDataList_Stored_PgmLen", 1);
                    bench.Drive.WriteRaw("OSNVP_au16OperationalDataList_Stored", 32779);
                    var stored = 0;
                    using (var boxes = MessageBoxes.Watch(DialogResult.Yes, MessageBoxes.Form<RestoreFromDriveDialog>(d =>
                    {
                        stored = ((ListBox)d.Controls.Find("listParameters", true).Single()).Items.Count;
                        ((Button)d.Controls.Find("buttonRestore", true).Single()).PerformClick();
                    })))
                    {
                        Click(host.Find<LinkLabel>("linkLabelRestoreFromDrive"));
                        Assert.Equal(1, stored);
                        Assert.Single(boxes);
                    }

                    using (var boxes = MessageBoxes.Watch(DialogResult.Yes))
                    {
                        Click(host.Find<LinkLabel>("linkLabelResetToDefaults"));
                        Assert.Contains("restored successfully", boxes.Last());
                        Assert.Equal(4000, bench.Drive.ReadRaw("VCONT__s16Vdcb_Limit_Low"));
                    }
                }

                File.Delete(file);
            }
        }

        [Fact]
        public void ParameterAccessListsFiltersSortsAndEditsParameters()
        {
            using (var bench = new DriveBench("SoEDrive.xml"))
            {
                Assert.True(bench.Device.TrySetWriteAccess(DriveWriteAccess.Full));
                using (var host = new PageHost(bench, typeof(ParameterAccessPage)))
                {
                    var list = host.Find<VirtualObjectListView>("parameterListView");
                    Func<IEnumerable<ParameterTableInfo>> rows = () => Enumerable.Range(0, list.GetItemCount()).Select(i => (ParameterTableInfo)list.GetModelObject(i));
                    Assert.Equal(bench.Device.ProfileParameters.Count, list.GetItemCount());
                    DriveBench.Until(() => rows().First().IsInitialised);
                    ColumnClick(list, 0);
                    var ids = rows().Select(x => x.DeviceParameter.Identifier.Index).ToList();
                    Assert.Equal(ids.OrderBy(x => x), ids);

                    host.Find<TextBox>("textBoxFilter").Text = "voltage limit";
                    Assert.Equal(new[] { "DC bus overvoltage limit", "DC bus undervoltage limit" }, rows().Select(x => x.Name).OrderBy(x => x));
                    ColumnClick(list, 1);
                    ColumnClick(list, 1);
                    Assert.Equal("DC bus undervoltage limit", rows().First().Name);

                    // A scalar, an enumerated and an array value edited in the table.
                    DriveBench.Until(() => rows().First().Value != null);
                    Assert.Equal(4000.0, rows().First().Value);
                    Edit(list, 0, c => c.Text = "4500");
                    Assert.Equal(4500, bench.Drive.ReadRaw("VCONT__s16Vdcb_Limit_Low"));
                    host.Find<TextBox>("textBoxFilter").Text = "Primary operation mode";
                    Edit(list, 0, c => ((ComboBox)c).SelectedIndex = ((ComboBox)c).FindStringExact("Position1"));
                    Assert.Equal(3, bench.Drive.ReadRaw("NC_en16OperatingMode_Primary"));
                    host.Find<TextBox>("textBoxFilter").Text = "Data logger signals";
                    Edit(list, 0, c => Edit(c.Controls.OfType<ObjectListView>().Single(), 1, t => t.Text = "7", 1));
                    Assert.Equal(7, bench.Drive.ReadRaw("OSDL_au16DataLog_VarsList", 1));

                    // Left for another page: the list is painted again after the page has stopped.
                    Exception painting = null;
                    ThreadExceptionEventHandler seen = (s, e) => painting = e.Exception;
                    Application.ThreadException += seen;
                    host.Page.Stop();
                    list.Invalidate();
                    Application.DoEvents();
                    Application.ThreadException -= seen;
                    Assert.Null(painting);
                }
            }
        }

        [Fact]
        public void DriveControlledMovesReadEditWriteAndFile()
        {
            using (var bench = new DriveBench("SoEDrive.xml"))
            {
                Assert.True(bench.Device.TrySetWriteAccess(DriveWriteAccess.Full));
                bench.Drive.WriteRaw("DCM__au16MoveTbl_DelayTime", 120, 2);
                bench.Drive.WriteRaw("DCM__aen16MoveTbl_MoveType", 1, 2);
                bench.Drive.WriteRaw("DCM__u16FirstMove_Idx", 3);
                // Target position in mm, 1/10000 mm on the drive: shown converted, written back unchanged.
                bench.Drive.WriteRaw("DCM__as32MoveTbl_TargetPos", 12345, 2);
                var file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xml");
                using (var host = new PageHost(bench, typeof(DriveControlledMovesPage)))
                {
                    var grid = host.Find<CheckBoxDataGridView>("moveGrid");
                    Assert.Equal(16, grid.Rows.Count);
                    Assert.EndsWith(" [mm]", grid.Columns[5].HeaderText);
                    Assert.Equal(120.0, grid[3, 2].Value);
                    Assert.Equal("Continue", grid[7, 2].Value);
                    Assert.Equal(true, grid[0, 2].Value);
                    Assert.Equal(1.2345, grid[5, 2].Value);

                    // Segment 4 edited, made the first move and written.
                    grid[3, 3].Value = 250.0;
                    grid[4, 3].Value = 5.0;
                    grid[7, 3].Value = "Blend";
                    typeof(DataGridView).GetMethod("OnCellClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(grid, new object[] { new DataGridViewCellEventArgs(0, 3) });
                    Assert.Equal(false, grid[0, 2].Value);
                    using (var boxes = MessageBoxes.Watch())
                    {
                        host.Find<Button>("buttonWriteDrive").PerformClick();
                        Assert.Single(boxes);
                    }

                    Assert.Equal(250, bench.Drive.ReadRaw("DCM__au16MoveTbl_DelayTime", 3));
                    Assert.Equal(5, bench.Drive.ReadRaw("DCM__au16MoveTbl_NextMove", 3));
                    Assert.Equal(2, bench.Drive.ReadRaw("DCM__aen16MoveTbl_MoveType", 3));
                    Assert.Equal(4, bench.Drive.ReadRaw("DCM__u16FirstMove_Idx"));
                    Assert.Equal(12345, bench.Drive.ReadRaw("DCM__as32MoveTbl_TargetPos", 2));

                    // To a file and back; then from the drive again.
                    using (MessageBoxes.Watch(DialogResult.Yes, MessageBoxes.FileDialog(file)))
                    {
                        host.Find<Button>("buttonSaveFile").PerformClick();
                    }

                    grid[3, 3].Value = 1.0;
                    using (MessageBoxes.Watch(DialogResult.Yes, MessageBoxes.FileDialog(file)))
                    {
                        host.Find<Button>("buttonOpenFile").PerformClick();
                    }

                    Assert.Equal(250.0, grid[3, 3].Value);
                    Assert.Equal(true, grid[0, 3].Value);
                    bench.Drive.WriteRaw("DCM__au16MoveTbl_DelayTime", 50, 3);
                    using (MessageBoxes.Watch(DialogResult.Yes))
                    {
                        host.Find<Button>("buttonReadDrive").PerformClick();
                    }

                    Assert.Equal(50.0, grid[3, 3].Value);
                }

                File.Delete(file);
            }
        }

        [Fact]
        public void AnalogConfigurationShowsAndWritesTheAnalogIo()
        {
            using (var bench = new DriveBench("SoEDrive.xml"))
            {
                Assert.True(bench.Device.TrySetWriteAccess(DriveWriteAccess.Full));
                bench.Drive.WriteRaw("HWAIO__u16AnalogIn_FilterTime", 5);
                using (var host = new PageHost(bench, typeof(AnalogConfigurationPage)))
                {
                    var properties = (DynamicPropertyCollection)host.Find<PropertyGrid>("propertyGrid").SelectedObject;
                    Assert.Equal(5.0, properties["HWAIO__u16AnalogIn_FilterTime"].GetValue(properties));
                    properties["HWAIO__en16AnalogIn_SignalType"].SetValue(properties, "Current");
                    properties["HWAIO__boAnalogIn_Invert"].SetValue(properties, true);
                    Assert.Equal(1, bench.Drive.ReadRaw("HWAIO__en16AnalogIn_SignalType"));
                    Assert.Equal(1, bench.Drive.ReadRaw("HWAIO__boAnalogIn_Invert"));
                }
            }
        }

        /// <summary>Edits a cell as a double click does: the editor is opened, changed and closed.</summary>
        private static void Edit(ObjectListView list, int row, Action<Control> change, int column = 2)
        {
            var x = list.Columns.Cast<ColumnHeader>().Take(column).Sum(c => c.Width) + 4;
            Invoke(list, "StartCellEdit", new Point(x, list.GetItemRect(row).Y + 2));
            change(list.Controls.Cast<Control>().Last());
            Invoke(list, "FinishCellEdit", false);
        }

        private static void ColumnClick(ListView list, int column) =>
            typeof(ListView).GetMethod("OnColumnClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(list, new object[] { new ColumnClickEventArgs(column) });

        private static void Invoke(object target, string method, params object[] arguments) =>
            typeof(ObjectListView).GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(target, arguments);

        /// <summary>Stands in for the property grid's drop-down: picks a digital input, active low.</summary>
        private sealed class PickInput : IServiceProvider, IWindowsFormsEditorService
        {
            private readonly int input;

            public PickInput(int input) => this.input = input;

            public object GetService(Type serviceType) => this;

            public void DropDownControl(Control control)
            {
                ((RadioButton)control.Controls.Find("radioButton_DigitalInput" + input, true).Single()).Checked = true;
                ((RadioButton)control.Controls.Find("radioButtonActiveLow" + input, true).Single()).Checked = true;
            }

            public void CloseDropDown()
            {
            }

            public DialogResult ShowDialog(Form dialog) => DialogResult.None;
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
