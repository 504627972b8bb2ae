using System.ComponentModel;
using NationalInstruments.Tdms.Internal;

namespace NationalInstruments.Tdms
{
    /// <summary>
    /// Constructing one validates the TDMS licence through TdmsLicenseProvider; when no licence is
    /// granted the constructor throws LicenseException.
    /// </summary>
    [LicenseProvider(typeof(TdmsLicenseProvider))]
    internal sealed class TdmsLicenser
    {
        public TdmsLicenser()
        {
            LicenseManager.Validate(typeof(TdmsLicenser), this).Dispose();
        }
    }
}
