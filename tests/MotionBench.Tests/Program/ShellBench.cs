using System;
using System.Collections.Generic;
using System.ComponentModel.Composition.Hosting;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Windows.Forms;
using BelbeZa.MotionBench.Common.Applications.Controllers;
using BelbeZa.MotionBench.Common.Presentation.Views;
using BelbeZa.MotionBench.Connections.Applications.Services;
using BelbeZa.MotionBench.Connections.Domain;
using BelbeZa.MotionBench.Connections.Gateways.Interfaces;
using BelbeZa.MotionBench.Devices.Applications.Services;
using BelbeZa.MotionBench.Devices.Domain;
using BelbeZa.MotionBench.Foundation;
using BelbeZa.MotionBench.Properties;
using CommonServiceLocator;
using DriveSimulator;
using MotionBench.Tests.Devices;
using Xunit;

namespace MotionBench.Tests.Program
{
    /// <summary>
    /// The program as Program.Main puts it together: a catalogue of its own assembly and the
    /// module assemblies of the settings (beside it), the service locator, the options and the
    /// application controller; the modules run and the shell window is shown (here without a
    /// message loop of its own: the test runs it). Start-up wizards are off unless asked for.
    /// </summary>
    internal sealed class ShellBench : IDisposable
    {
        private readonly List<SimulatedDrive> drives = new List<SimulatedDrive>();

        public ShellBench(bool startupConnectionWizard = false)
        {
            Environment.CurrentDirectory = AppDomain.CurrentDomain.BaseDirectory;

            var catalogues = new List<AssemblyCatalog> { new AssemblyCatalog(typeof(ShellWindow).Assembly) };
            foreach (string ass in Settings.Default.ModuleAssemblies)
            {
                catalogues.Add(new AssemblyCatalog(Path.Combine(Path.GetDirectoryName(typeof(ShellWindow).Assembly.Location), ass)));
            }
            Catalogues = catalogues;

            Locator = new MefServiceLocator(catalogues);
            ServiceLocator.SetLocatorProvider(() => Locator);
            Options = Locator.GetInstance<OptionsController>();
            Assert.True(Options.Initialize());
            Application = Locator.GetInstance<IApplicationController>();
            Application.Initialize();

            // After Initialize, whose settings upgrade reads them anew.
            Settings.Default.StartupConnectionWizard = startupConnectionWizard;
            Settings.Default.StartupQuickStart = false;
            Settings.Default.Authority = 1;
            Settings.Default.Description = "Default";
            foreach (var module in Locator.GetAllInstances<IModuleController>())
            {
                module.Run();
            }

            Shell = Locator.GetInstance<ShellWindow>();
            Shell.Show();
            System.Windows.Forms.Application.DoEvents();
        }

        public IReadOnlyList<AssemblyCatalog> Catalogues { get; }

        public MefServiceLocator Locator { get; }

        public OptionsController Options { get; }

        public IApplicationController Application { get; }

        public ShellWindow Shell { get; }

        public IDeviceService Devices => Locator.GetInstance<IDeviceService>();

        public Form MainWindow => Shell.MdiChildren.SingleOrDefault(x => x.GetType().Name == "MainWindow" && !x.IsDisposed);

        /// <summary>
        /// Starts a stand-in drive on a loopback address of its own and adds it the way the
        /// connection wizard does (its firmware package in the cache, read, added); the drive has
        /// no gateway.
        /// </summary>
        public SimulatedDrive ConnectDrive(string description)
        {
            var random = new Random();
            var drive = StartDrive(description, new IPAddress(new[] { (byte)127, (byte)random.Next(10, 250), (byte)random.Next(1, 250), (byte)random.Next(1, 250) }));
            Add(new DeviceEndPoint(drive.EndPoint.Address, null));
            return drive;
        }

        /// <summary>
        /// Starts the stand-in SoE drive at 127.0.0.2, the stand-in EtherCAT master's slave, and
        /// adds it as the wizard does through the Standalone gateway.
        /// </summary>
        public SimulatedDrive ConnectDriveOfGateway()
        {
            var drive = StartDrive("SoEDrive.xml", IPAddress.Parse("127.0.0.2"));
            var discovery = Locator.GetInstance<IDiscoveryService>();
            discovery.GetGateways();
            Add(discovery.GetGatewayEndpoints("Loopback (Standalone)").Single(x => x.IPAddress.Equals(drive.EndPoint.Address)));
            return drive;
        }

        private SimulatedDrive StartDrive(string description, IPAddress address)
        {
            var path = Path.Combine(DriveBench.Root(), "stubs", "DriveSimulator", "Drives", description);
            var package = Path.GetTempFileName();
            FirmwarePackage.Write(path, package);
            File.Copy(package, FirmwareCache.Add(package), true);
            File.Delete(package);

            var drive = new SimulatedDrive(path, address);
            drive.Start();
            drives.Add(drive);
            return drive;
        }

        private void Add(DeviceEndPoint endPoint)
        {
            DeviceInformation information;
            Assert.True(DiscoveryService.TryGetDeviceInformation(endPoint, out information));
            Assert.Equal(ConnectResult.Success, Locator.GetInstance<ConnectionService>().AddDevice(information));
            System.Windows.Forms.Application.DoEvents();
        }

        public T Field<T>(object owner, string name) =>
            (T)owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(owner);

        public ToolStripMenuItem MenuItem(string name) => Field<ToolStripMenuItem>(Shell, name);

        /// <summary>
        /// Handles the first form of type T that opens on this thread (modal dialogs included)
        /// until disposed.
        /// </summary>
        public static IDisposable When<T>(Action<T> handle) where T : Form => When<T>(typeof(T).Name, handle);

        /// <summary>
        /// Handles the first form of the named type (one the test can't name) that opens on this
        /// thread until disposed.
        /// </summary>
        public static IDisposable When<T>(string typeName, Action<T> handle) where T : Form
        {
            var timer = new Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                var form = System.Windows.Forms.Application.OpenForms.OfType<T>().FirstOrDefault(x => x.Visible && x.GetType().Name == typeName);
                if (form != null)
                {
                    timer.Stop();
                    handle(form);
                }
            };
            timer.Start();
            return timer;
        }

        /// <summary>
        /// The shell listens to the settings for the rest of its process, as the program has one
        /// shell; a test's shell stops listening when the test ends.
        /// </summary>
        private static void DetachFromSettings(object listener)
        {
            var field = typeof(System.Configuration.ApplicationSettingsBase)
                .GetFields(BindingFlags.Instance | BindingFlags.NonPublic)
                .Single(x => x.FieldType == typeof(System.ComponentModel.PropertyChangedEventHandler));
            var handler = (System.ComponentModel.PropertyChangedEventHandler)field.GetValue(Settings.Default);
            foreach (var d in handler?.GetInvocationList().Where(x => x.Target == listener) ?? Enumerable.Empty<Delegate>())
            {
                Settings.Default.PropertyChanged -= (System.ComponentModel.PropertyChangedEventHandler)d;
            }
        }

        public void Dispose()
        {
            using (DriveBench.Answer(DialogResult.OK))
            {
                Shell.Close();
            }
            Locator.GetInstance<ConnectionService>().RemoveAllDevices();
            Options.Shutdown();
            DetachFromSettings(Shell);
            ServiceLocator.SetLocatorProvider(null);
            Locator.Dispose();
            foreach (var drive in drives)
            {
                drive.Dispose();
            }
        }
    }
}
