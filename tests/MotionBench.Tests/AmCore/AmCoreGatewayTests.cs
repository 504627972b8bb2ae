using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel.Composition.Hosting;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using AmCoreGateway;
using BelbeZa.MotionBench.Connections.Gateways.AMCore;
using BelbeZa.MotionBench.Connections.Gateways.Interfaces;
using BelbeZa.MotionBench.Foundation;
using Xunit;

// The gateway stand-in runs in this process: under Mono its named ready event is seen only here.
[Collection("AmCoreGateway")]
public class AmCoreGatewayTests
{
    private static GatewayHost OpenGateway()
    {
        var host = new GatewayHost(new Uri("net.tcp://127.0.0.1:" + Program.DefaultPort + "/AmCoreGateway"), "AMCore",
            new[] { IPAddress.Parse("127.0.0.2"), IPAddress.Parse("127.0.0.3") });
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
    private static void DisposeLater(IDisposable container)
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

    // Taking write access requests control and the drive's write-access command, a change from the
    // gateway comes back as AccessControlChanged, releasing gives control back.
    [Fact]
    public void WriteAccessRequestsControlAndFollowsGateway()
    {
        using (var host = OpenGateway())
        {
            var container = Container();
            var plugin = Plugin(container);
            var drive = plugin.GetGatewayEndpoints("AMCore").First();
            var services = plugin.GetGatewayServices("AMCore").ToList();
            var control = services.OfType<IGatewayControlService>().Single();
            var changed = new BlockingCollection<DeviceAccessControlChangedEventArgs>();
            control.AccessControlChanged += (s, e) => changed.Add(e);

            Assert.True(control.TrySetAccessControl(drive, DeviceAccessControl.Full));
            Assert.NotNull(host.Service.ControlHolder);
            var command = services.OfType<IGatewayWriteAccessService>().Single().GetWriteAccessCommand(drive);
            Assert.Equal(ExecuteResult.Success, command.Execute());

            host.Service.Revoke();
            DeviceAccessControlChangedEventArgs change;
            Assert.True(changed.TryTake(out change, 5000));
            Assert.Equal(drive, change.EndPoint);
            Assert.Equal(DeviceAccessControl.None, change.NewValue);
            Assert.Equal(DeviceAccessControl.None, control.GetAccessControl(drive));

            Assert.True(control.TrySetAccessControl(drive, DeviceAccessControl.Full));
            Assert.True(control.TrySetAccessControl(drive, DeviceAccessControl.None));
            Assert.Null(host.Service.ControlHolder);
            DisposeLater(container);
        }
    }

    // A gateway that runs (its ready event exists) but doesn't answer: the discovery service's call
    // of the plug-in ends in its 10 s timeout (here 3 s) instead of waiting on the gateway.
    [Fact]
    public void SilentGatewayEndsInCallersTimeout()
    {
        var listener = new TcpListener(IPAddress.Loopback, Program.DefaultPort);
        listener.Start();
        using (new EventWaitHandle(false, EventResetMode.AutoReset, GatewayHost.ServiceReadyEventName))
        {
            try
            {
                var plugin = Plugin(Container());
                Assert.Throws<TimeoutException>(() =>
                    WaitFor<IEnumerable<GatewayInformation>>.Run(TimeSpan.FromSeconds(3), () => plugin.GetGateways()));
            }
            finally
            {
                // The plug-in's call still waits on the gateway; a closed connection ends it.
                if (listener.Pending())
                {
                    listener.AcceptSocket().Close();
                }
                listener.Stop();
            }
        }
    }
}
