using System;
using System.ComponentModel;
using System.IO;
using NationalInstruments.Tdms;
using Xunit;

public class TdmsLicenceTests
{
    // Saving buffers as TDMS starts with new TdmsFile(...): without a licence it must be refused
    // before any file is made.
    [Fact]
    public void TdmsFileIsRefusedWithoutLicence()
    {
        string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".tdms");

        Assert.Throws<LicenseException>(() => new TdmsFile(path, new TdmsFileOptions()));
        Assert.False(File.Exists(path));
    }
}
