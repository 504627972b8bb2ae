using System.Windows.Forms;
using Xunit;
public class ProbeTests
{
    [Fact]
    public void FormUnderMono()
    {
        using (var f = new Form()) { f.Show(); Assert.True(f.Visible); }
        Slf.LoggerService.GetLogger().Info("x");
    }
}
