using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using BelbeZa.MotionBench.Connections.Gateways.AmCoreGateway.Cnc;
using Xunit;

public class CncAccessTests
{
    // The README's example: a caller imports ICncAccess, takes the Online ICnc and writes and reads a
    // PLC variable through the cncc stand-in.
    [Fact]
    public void ConnectSetVarGetVar()
    {
        using (var container = new CompositionContainer(new AssemblyCatalog(typeof(ICncAccess).Assembly)))
        {
            ICnc cnc = container.GetExportedValue<ICncAccess>().Connect;
            Assert.True(cnc.IsRunning);
            Assert.True(cnc.SetVar("Feed", 1.5) && cnc.SetVar("Tool", "T12"));
            Assert.True(cnc.GetVar("Feed", out double feed));
            Assert.True(cnc.GetVar("Tool", out string tool));
            Assert.Equal(1.5, feed);
            Assert.Equal("T12", tool);
            Assert.False(cnc.GetVar("Feed", out int wrongType));
        }
    }
}
