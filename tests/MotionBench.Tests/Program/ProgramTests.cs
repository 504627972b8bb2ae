using System;
using System.CodeDom.Compiler;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using System.Xml.Linq;
using Microsoft.CSharp;
using BelbeZa.MotionBench.Advanced.Presentation.Views;
using BelbeZa.MotionBench.Common.Applications.Services;
using BelbeZa.MotionBench.Common.Presentation.Views;
using BelbeZa.MotionBench.Devices.Domain;
using BelbeZa.MotionBench.Foundation;
using BelbeZa.MotionBench.Properties;
using BelbeZa.MotionBench.Standard.Applications.Services;
using BelbeZa.MotionBench.Standard.Presentation.Views;
using StandardResources = BelbeZa.MotionBench.Standard.Properties.Resources;
using MotionBench.Tests.Devices;
using Xunit;

namespace MotionBench.Tests.Program
{
    [Collection("Stand-in drives at 127.0.0.2 and 127.0.0.3")]
    public class ProgramTests
    {
        [Fact]
        public void StartShowsTheShellInStandardModeWithEveryModule()
        {
            using (var bench = new ShellBench())
            {
                Assert.StartsWith("DRARIRO MotionBench", bench.Shell.Text);
                Assert.NotNull(bench.MainWindow);
                Assert.True(bench.Field<Label>(bench.MainWindow, "labelNotAvailable").Visible);

                // Each module assembly of the settings takes part in the composition.
                var modules = bench.Locator.GetAllInstances<IModuleController>().Select(x => x.GetType().Assembly.GetName().Name + ".dll").ToList();
                Assert.Contains("BelbeZa.MotionBench.Connections.dll", modules);
                Assert.Contains("BelbeZa.MotionBench.Devices.dll", modules);
                Assert.All(Settings.Default.ModuleAssemblies.Cast<string>(), x => Assert.NotEmpty(bench.Catalogues.Single(c => c.Assembly.GetName().Name + ".dll" == x).Parts));
            }
        }

        [Fact]
        public void StartOpensTheConnectionWizardWhenTheSettingsSaySo()
        {
            bool shown = false;
            using (ShellBench.When<Form>("ConnectionWizard", f => { shown = true; f.Close(); }))
            using (var bench = new ShellBench(startupConnectionWizard: true))
            {
                Assert.True(shown);
                Assert.NotNull(bench.MainWindow);
            }
        }

        [Fact]
        public void OptionsAboutAndModeSwitch()
        {
            using (var bench = new ShellBench())
            {
                using (ShellBench.When<OptionsDialog>(d =>
                {
                    bench.Field<NumericUpDown>(d, "numericAuthority").Value = 32768;
                    bench.Field<TextBox>(d, "textDescription").Text = "Developer";
                    d.AcceptButton.PerformClick();
                }))
                {
                    bench.MenuItem("menuItemOptions").PerformClick();
                }
                var options = bench.Locator.GetInstance<IOptionsService>();
                Assert.Equal(32768, Settings.Default.Authority);
                Assert.Equal(32768, options.Authority);
                Assert.True(options.IsDeveloperMode);
                Assert.StartsWith("DRARIRO MotionBench - Developer", bench.Shell.Text);

                string version = null;
                using (ShellBench.When<AboutBox>(d => { version = d.Controls["labelVersion"].Text; d.Close(); }))
                {
                    bench.MenuItem("menuItemAbout").PerformClick();
                }
                Assert.Equal("Version 1.0.0 (1.0.0.0)", version);

                bench.MenuItem("menuItemAdvanced").PerformClick();
                Application.DoEvents();
                Assert.Null(bench.MainWindow);
                Assert.Contains(bench.Shell.childWindows, x => x is ParameterExplorerWindow);

                bench.MenuItem("menuItemStandard").PerformClick();
                Application.DoEvents();
                Assert.NotNull(bench.MainWindow);
                Assert.Empty(bench.Shell.childWindows);
            }
        }

        [Fact]
        public void StandardModeShowsTheDriveTreeAndItsOverview()
        {
            using (var bench = new ShellBench())
            {
                bench.ConnectDriveOfGateway();
                var main = bench.MainWindow;
                var tree = bench.Field<TreeView>(main, "treeView1");
                var pages = bench.Field<SplitContainer>(main, "splitContainer1").Panel2;

                // The drive's root node is selected and shows the overview of the drive.
                Assert.Equal("Stand-in SoE drive (" + StandardResources.LabelOnline + ")", tree.Nodes.Cast<TreeNode>().Single().Text);
                Assert.Same(tree.Nodes[0], tree.SelectedNode);
                var overview = Assert.IsType<DeviceOverviewPage>(pages.Controls[0]);
                Assert.True(overview.Enabled);
                Assert.False(bench.Field<Label>(main, "labelNotAvailable").Visible);

                // The page provider's tree hangs below the drive; Next steps into it, Previous back.
                Assert.Contains(StandardResources.MotorControlPageName, tree.Nodes[0].Nodes.Cast<TreeNode>().Select(x => x.Text));
                using (DriveBench.Answer(DialogResult.No))
                {
                    bench.Field<ToolStripButton>(main, "buttonNext").PerformClick();
                    Assert.Same(tree.Nodes[0].Nodes[0], tree.SelectedNode);
                    bench.Field<ToolStripButton>(main, "buttonPrevious").PerformClick();
                    Assert.Same(tree.Nodes[0], tree.SelectedNode);
                }

                // Refresh builds the page again.
                bench.Field<ToolStripButton>(main, "buttonPageRefresh").PerformClick();
                Assert.NotSame(overview, Assert.IsType<DeviceOverviewPage>(pages.Controls[0]));

                // The guided configuration offers the default state first; choosing it rebuilds
                // the drive's tree and keeps its root selected.
                var device = bench.Field<ToolStripMenuItem>(main, "deviceToolStripMenuItem");
                var guided = bench.Field<ToolStripMenuItem>(main, "guidedConfigurationToolStripMenuItem");
                Assert.True(((Drive)bench.Locator.GetInstance<INavigationService>().SelectedNode.Device).TrySetWriteAccess(DriveWriteAccess.Full));
                ((MainWindow)main).OnDropDownOpening(device, EventArgs.Empty);
                Assert.True(guided.Enabled);
                Assert.Equal(Resources.DefaultState, guided.DropDownItems[0].Text);
                // With full write access and one drive the gantry configuration is offered.
                Assert.Contains(StandardResources.GantryGuidedConfigContextName, guided.DropDownItems.Cast<ToolStripItem>().Select(x => x.Text));
                var root = tree.Nodes[0];
                guided.DropDown.Show();
                guided.DropDownItems[0].PerformClick();
                Assert.NotSame(root, tree.Nodes.Cast<TreeNode>().Single());
                Assert.Equal(Resources.DefaultState, bench.Locator.GetInstance<INavigationService>().GuidedConfigurationContext);
                Assert.IsType<DeviceOverviewPage>(pages.Controls[0]);
            }
        }

        [Fact]
        public void WorkspaceIsSavedOpenedAndListedAndAnotherFileGivesItsError()
        {
            var path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".amw");
            var other = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".amw");
            File.WriteAllText(other, "not a workspace");
            using (var bench = new ShellBench())
            {
                bench.ConnectDrive("SoEDrive.xml");
                bench.ConnectDrive("CoEDrive.xml");
                bench.MenuItem("menuItemAdvanced").PerformClick();
                var files = bench.Locator.GetInstance<IFileService>();
                files.ActiveDocument.FileName = path;
                bench.MenuItem("menuItemSave").PerformClick();
                var saved = XDocument.Load(path).Root;
                Assert.Equal("LORREVEXProject", saved.Name.LocalName);
                Assert.Equal(3, saved.Element("application").Elements("form").Count());
                Assert.NotNull(saved.Element("application").Element("dockingWindows"));

                bench.MenuItem("menuItemNew").PerformClick();
                Assert.Null(files.ActiveDocument.FileName);

                files.OpenCommand.Execute(path);
                Assert.Equal(path, files.ActiveDocument.FileName);
                Assert.Equal(path, files.RecentFileList.RecentFiles[0].Path);
                Assert.StartsWith(Path.GetFileNameWithoutExtension(path) + " - DRARIRO MotionBench", bench.Shell.Text);
                Assert.Equal(3, bench.Shell.childWindows.Count);

                var document = files.ActiveDocument;
                bool error = false;
                using (ShellBench.When<Form>("MessageBoxForm", f => { error = true; f.DialogResult = DialogResult.OK; }))
                {
                    files.OpenCommand.Execute(other);
                }
                Assert.True(error);
                Assert.Same(document, files.ActiveDocument);

                // Exit after the visit: the windows that Open replaced leave the drives' removal alone.
                Exception exiting = null;
                ThreadExceptionEventHandler seen = (s, e) => exiting = e.Exception;
                Application.ThreadException += seen;
                bench.MenuItem("menuItemExit").PerformClick();
                Application.ThreadException -= seen;
                Assert.Null(exiting);
                Assert.Empty(bench.Devices.Devices);
            }
            File.Delete(path);
            File.Delete(other);
        }

        [Fact]
        public void ExportAllAndImportAllRunTheirCommands()
        {
            var folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Directory.CreateDirectory(folder);
            using (var bench = new ShellBench())
            {
                var drive = bench.ConnectDriveOfGateway();
                Assert.True(((Drive)bench.Devices.Devices.Single()).TrySetWriteAccess(DriveWriteAccess.Full));
                drive.WriteRaw("WCONT_u16VelPID_Prop_Gain", 123);

                Settings.Default.ExportPath = Path.Combine(folder, "all.xml");
                Settings.Default.PostExportCommand = "echo exported > " + Path.Combine(folder, "post.txt");
                using (ShellBench.When<Form>("SaveAllToFileDialog", f => f.DialogResult = DialogResult.OK))
                {
                    bench.MenuItem("menuItemSaveAll").PerformClick();
                }
                Assert.Contains("<Name>Stand-in SoE drive</Name>", File.ReadAllText(Path.Combine(folder, "all.xml")));
                Assert.Equal("exported", File.ReadAllText(Path.Combine(folder, "post.txt")).Trim());

                drive.WriteRaw("WCONT_u16VelPID_Prop_Gain", 7);
                Settings.Default.ImportPath = Path.Combine(folder, "all.xml");
                Settings.Default.PreImportCommand = "echo importing > " + Path.Combine(folder, "pre.txt");
                using (ShellBench.When<Form>("RestoreAllFromFileDialog", f => f.DialogResult = DialogResult.OK))
                {
                    bench.MenuItem("menuItemRestoreAll").PerformClick();
                }
                Assert.Equal("importing", File.ReadAllText(Path.Combine(folder, "pre.txt")).Trim());
                Assert.Equal(123, drive.ReadRaw("WCONT_u16VelPID_Prop_Gain"));
            }
            Directory.Delete(folder, true);
        }

        /// <summary>
        /// The crash reporter ends its process, so it runs in a small program of its own that
        /// joins it to the UI thread as Program.Main does, answers its questions and throws.
        /// </summary>
        [Fact]
        public void CrashReporterAsksForTheStepsAndSavesTheReport()
        {
            const string host = @"
using System; using System.Linq; using System.Windows.Forms; using BelbeZa.MotionBench.Common.Domain;
static class CrashHost {
    [STAThread] static void Main() {
        AppDomain.CurrentDomain.UnhandledException += UnhandledExceptions.OnUnhandledException;
        Application.ThreadException += UnhandledExceptions.OnGuiUnhandledException;
        Application.SetUnhandledExceptionMode(UnhandledExceptionMode.CatchException);
        var form = new Form();
        var answer = new Timer { Interval = 100 };
        answer.Tick += (s, e) => {
            foreach (Form f in Application.OpenForms.Cast<Form>().ToList()) {
                var box = f.Controls.OfType<TextBox>().SingleOrDefault();
                if (box != null) { box.Text = ""Clicked the test button""; f.DialogResult = DialogResult.OK; }
                else if (f.GetType().Name == ""MessageBoxForm"") f.DialogResult = DialogResult.No;
            }
        };
        bool thrown = false;
        var failure = new InvalidOperationException(""Test failure"");
        failure.Data[""failed step""] = 1;
        form.Paint += (s, e) => { if (!thrown) { thrown = true; throw failure; } };
        form.Shown += (s, e) => answer.Start();
        Application.Run(form);
    }
}";
            var directory = AppDomain.CurrentDomain.BaseDirectory;
            var exe = Path.Combine(directory, "CrashHost-" + Guid.NewGuid().ToString("N") + ".exe");
            var parameters = new CompilerParameters(new[] { "System.dll", "System.Core.dll", "System.Drawing.dll", "System.Windows.Forms.dll", Path.Combine(directory, "BelbeZa.MotionBench.exe") }, exe) { GenerateExecutable = true };
            var compiled = new CSharpCodeProvider().CompileAssemblyFromSource(parameters, host);
            Assert.DoesNotContain(compiled.Errors.Cast<CompilerError>(), x => !x.IsWarning);

            var config = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            var start = new ProcessStartInfo("mono", "\"" + exe + "\"") { UseShellExecute = false, WorkingDirectory = directory };
            start.EnvironmentVariables["XDG_CONFIG_HOME"] = config;
            start.EnvironmentVariables["MONO_IOMAP"] = "all";
            using (var process = Process.Start(start))
            {
                Assert.True(process.WaitForExit(60000));
                Assert.Equal(1, process.ExitCode);
            }
            File.Delete(exe);

            var report = XDocument.Load(Directory.GetFiles(Path.Combine(config, "BelbeZa", "MotionBench", "errors"), "dump-*.xml").Single()).Root;
            Assert.Equal("Clicked the test button", report.Element("Feedback").Value);
            Assert.Equal("Test failure", report.Element("System.InvalidOperationException").Element("Message").Value);
            Assert.Equal("1", report.Element("System.InvalidOperationException").Element("Data").Element(System.Xml.XmlConvert.EncodeLocalName("failed step")).Value);
            Assert.NotEmpty(report.Element("Image").Value);
            Directory.Delete(config, true);
        }
    }
}
