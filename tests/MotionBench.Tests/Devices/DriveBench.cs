using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.ComponentModel.Composition.ReflectionModel;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using System.Windows.Forms;
using System.Windows.Input;
using BelbeZa.MotionBench.Common.Applications.Services;
using BelbeZa.MotionBench.Connections.Applications.Services;
using BelbeZa.MotionBench.Connections.Domain;
using BelbeZa.MotionBench.Connections.Gateways.Interfaces;
using BelbeZa.MotionBench.Devices.Applications.Services;
using BelbeZa.MotionBench.Devices.Domain;
using BelbeZa.MotionBench.Foundation;
using DriveSimulator;
using Xunit;

namespace MotionBench.Tests.Devices
{
    /// <summary>
    /// A stand-in drive on a loopback address of its own, connected the way the program does it:
    /// its firmware package in the firmware cache, the drive read by the discovery service and
    /// added to the connection service, and the Devices module composed by MEF around it (the
    /// shell and options, which the main program exports, are small test parts here). A drive
    /// behind a gateway comes with the end point that the gateway lists for it.
    /// </summary>
    internal sealed class DriveBench : IDisposable
    {
        private static readonly Random Random = new Random();

        public DriveBench(string description, Func<DriveBench, DeviceEndPoint> gatewayEndPoint = null)
        {
            var path = Path.Combine(Root(), "stubs", "DriveSimulator", "Drives", description);
            var package = Path.GetTempFileName();
            FirmwarePackage.Write(path, package);
            // A package of the same signature cached by an earlier run is replaced, so the drive
            // is connected with the description it has now.
            File.Copy(package, FirmwareCache.Add(package), true);
            File.Delete(package);

            lock (Random)
            {
                Address = new IPAddress(new[] { (byte)127, (byte)Random.Next(10, 250), (byte)Random.Next(1, 250), (byte)Random.Next(1, 250) });
            }

            Drive = new SimulatedDrive(path, Address);
            Drive.Start();

            // DeviceAccessController hands write access to the gateway of the drive; with no
            // gateway plug-in here it would refuse every change, so it is left out, unless the drive
            // is reached through a gateway.
            var devices = new FilteredCatalog(new AssemblyCatalog(typeof(Device).Assembly),
                part => gatewayEndPoint != null || ReflectionModelServices.GetPartType(part).Value.Name != "DeviceAccessController");
            Container = new CompositionContainer(new AggregateCatalog(
                new AssemblyCatalog(typeof(ConnectionService).Assembly), devices, new TypeCatalog(typeof(TestShell), typeof(TestOptions))));
            foreach (var module in Container.GetExportedValues<IModuleController>())
            {
                module.Initialize();
            }

            Connections = Container.GetExportedValue<ConnectionService>();
            Devices = Container.GetExportedValue<IDeviceService>();
            Shell = (TestShell)Container.GetExportedValue<IShellService>();

            DeviceInformation information;
            Assert.True(DiscoveryService.TryGetDeviceInformation(gatewayEndPoint != null ? gatewayEndPoint(this) : new DeviceEndPoint(Address, null), out information));
            Monitored = information;
            Assert.Equal(ConnectResult.Success, Connections.AddDevice(information));
        }

        public IPAddress Address { get; }

        public SimulatedDrive Drive { get; }

        public CompositionContainer Container { get; }

        public ConnectionService Connections { get; }

        public IDeviceService Devices { get; }

        public TestShell Shell { get; }

        public DeviceInformation Monitored { get; }

        public Drive Device => (Drive)Devices.Devices.Single();

        public static string Root()
        {
            var directory = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
            while (!Directory.Exists(Path.Combine(directory.FullName, "stubs")))
            {
                directory = directory.Parent;
            }
            return directory.FullName;
        }

        /// <summary>Runs the message loop of this thread until the condition holds.</summary>
        public static void Until(Func<bool> condition, int timeout = 5000)
        {
            var end = DateTime.UtcNow.AddMilliseconds(timeout);
            while (!condition())
            {
                Assert.True(DateTime.UtcNow < end, "timed out");
                Application.DoEvents();
                Thread.Sleep(10);
            }
        }

        /// <summary>Answers every message box shown on this thread until disposed.</summary>
        public static IDisposable Answer(DialogResult result)
        {
            var timer = new System.Windows.Forms.Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                foreach (var box in Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name.Contains("MessageBox")).ToList())
                {
                    box.DialogResult = result;
                }
            };
            timer.Start();
            return timer;
        }

        public void Dispose()
        {
            Connections.RemoveAllDevices();
            Container.Dispose();
            Drive.Dispose();
        }

        [Export(typeof(IShellService))]
        internal sealed class TestShell : IShellService
        {
            public List<object> CommandItems { get; } = new List<object>();

            public List<object> StatusItems { get; } = new List<object>();

            public void AddCommandItem(object item) => CommandItems.Add(item);

            public void AddStatusItem(object item) => StatusItems.Add(item);

            public void RemoveItem(object item)
            {
                CommandItems.Remove(item);
                StatusItems.Remove(item);
            }

            public void New()
            {
            }

            public void Save(Stream stream)
            {
            }

            public bool Open(Stream stream) => true;
        }

        [Export(typeof(IOptionsService))]
        internal sealed class TestOptions : IOptionsService
        {
            public ICommand OpenCommand => null;

            public ICommand SetDefaultsCommand => null;

            public int Authority { get; set; } = 1;

            public bool IsDeveloperMode { get; set; }
        }
    }
}
