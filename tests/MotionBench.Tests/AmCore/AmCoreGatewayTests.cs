using System;
using System.ComponentModel.Composition.Hosting;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using AmCoreGateway;
using BelbeZa.MotionBench.Connections.Applications.Services;
using BelbeZa.MotionBench.Connections.Gateways.AMCore;
using BelbeZa.MotionBench.Connections.Gateways.Interfaces;
using BelbeZa.MotionBench.Devices.Domain;
using BelbeZa.MotionBench.Foundation;
using MotionBench.Tests.Devices;
using Xunit;

// The gateway stand-in runs in this process: under Mono its named ready event is seen only here.
[Collection("AmCoreGateway")]
public class AmCoreGatewayTests
{
    internal static GatewayHost OpenGateway(params IPAddress[] drives)
    {
        var host = new GatewayHost(new Uri("net.tcp://127.0.0.1:" + Program.DefaultPort + "/AmCoreGateway"), "AMCore",
            drives.Length > 0 ? drives : new[] { IPAddress.Parse("127.0.0.2"), IPAddress.Parse("127.0.0.3") });
        host.Open();
        return host;
    }

    // Found as the program finds it: MEF export through IGatewayPlugin.
    private static IGatewayPlugin Plugin(CompositionContainer container)
    {
        return container.GetExportedValues<IGatewayPlugin>().Single();
    }

    private static CompositionContainer Container()
    {
        return new CompositionContainer(new AssemblyCatalog(typeof(AmCorePlugin).Assembly));
    }

    // Disposing the plug-in closes its duplex client, which under Mono always waits out a fixed 60 s
    // close timeout (the client's receive loop never signals its end); the test does not wait for it.
    internal static void DisposeLater(IDisposable container)
    {
        new Thread(container.Dispose) { IsBackground = true }.Start();
    }

    [Fact]
    public void PluginListsGatewayAndDrives()
    {
        using (OpenGateway())
        {
            var container = Container();
            var plugin = Plugin(container);
            Assert.Equal("AMCore", plugin.GetGateways().Single().Name);
            var endPoints = plugin.GetGatewayEndpoints("AMCore").ToList();
            Assert.Equal(new[] { "127.0.0.2", "127.0.0.3" }, endPoints.Select(x => x.IPAddress.ToString()));
            Assert.Equal(new object[] { 1, 2 }, endPoints.Select(x => x.Context));
            DisposeLater(container);
        }
    }
}

// DiscoveryService loads the gateway plug-ins that lie beside it. For this collection the AMCore
// plug-in lies there alone (the Standalone one would start the master, which outlives a disposal
// left to the background), and the collection runs when no other test does.
[CollectionDefinition("AMCore plug-in beside the discovery service", DisableParallelization = true)]
public class AmCorePluginBesideDiscovery
{
}

[Collection("AMCore plug-in beside the discovery service")]
public class AmCoreDeviceAccessTests
{
    // Write access set on the drive as the program sets it goes through DeviceAccessController and
    // the discovery service to the AMCore plug-in; the gateway's revoke comes back to the drive.
    [Fact]
    public void DriveWriteAccessTakesAndFollowsGatewayControl()
    {
        var folder = Path.GetDirectoryName(typeof(DiscoveryService).Assembly.Location);
        var amcore = Path.Combine(folder, Path.GetFileName(typeof(AmCorePlugin).Assembly.Location));
        var standalone = Path.Combine(folder, "BelbeZa.MotionBench.Connections.Gateways.Standalone.dll");
        GatewayHost host = null;
        DriveBench bench;
        File.Copy(typeof(AmCorePlugin).Assembly.Location, amcore, true);
        File.Move(standalone, standalone + ".aside");
        try
        {
            bench = new DriveBench("SoEDrive.xml", x =>
            {
                host = AmCoreGatewayTests.OpenGateway(x.Address);
                var discovery = x.Container.GetExportedValue<IDiscoveryService>();
                Assert.Equal("AMCore (AMCore)", discovery.GetGateways().Single().Name);
                return discovery.GetGatewayEndpoints("AMCore (AMCore)").Single();
            });
        }
        finally
        {
            File.Delete(amcore);
            File.Move(standalone + ".aside", standalone);
        }

        using (host)
        {
            var drive = bench.Device;
            Assert.True(drive.TrySetWriteAccess(DriveWriteAccess.Full));
            Assert.NotNull(host.Service.ControlHolder);
            Assert.Equal(new[] { 1 }, host.Service.ExternalMasters);
            Assert.True(drive.TrySetWriteAccess(DriveWriteAccess.None));
            Assert.Null(host.Service.ControlHolder);

            Assert.True(drive.TrySetWriteAccess(DriveWriteAccess.Full));
            host.Service.Revoke();
            DriveBench.Until(() => drive.WriteAccess == DriveWriteAccess.None);
            // The drive gives control back from within the gateway's callback without tying itself
            // up: asking it again for what it has (false) is answered at once.
            Assert.False(WaitFor<bool>.Run(TimeSpan.FromSeconds(10), () => drive.TrySetWriteAccess(DriveWriteAccess.None)));
            bench.Connections.RemoveAllDevices();
        }
        AmCoreGatewayTests.DisposeLater(bench);
    }
}
