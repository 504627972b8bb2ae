using System;
using System.ComponentModel.Composition.Hosting;
using System.Linq;
using System.Net;
using AmCoreGateway;
using BelbeZa.MotionBench.Connections.Gateways.AMCore;
using BelbeZa.MotionBench.Connections.Gateways.Interfaces;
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

    private static IGatewayPlugin Plugin(CompositionContainer container)
    {
        return container.GetExportedValues<IGatewayPlugin>().Single();
    }

    [Fact]
    public void PluginListsGatewayAndDrives()
    {
        using (var host = OpenGateway())
        using (var container = new CompositionContainer(new AssemblyCatalog(typeof(AmCorePlugin).Assembly)))
        {
            var plugin = Plugin(container);
            Assert.Equal("AMCore", plugin.GetGateways().Single().Name);
            var endPoints = plugin.GetGatewayEndpoints("AMCore").ToList();
            Assert.Equal(new[] { "127.0.0.2", "127.0.0.3" }, endPoints.Select(x => x.IPAddress.ToString()));
            Assert.Equal(new object[] { 1, 2 }, endPoints.Select(x => x.Context));
        }
    }
}
