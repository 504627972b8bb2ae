/*
 * Supplies the TDMS license object: the constructor builds an eval/release license from the
 * release and eval ring names and the license file name, and License returns it. The factory
 * methods are virtual so subclasses can substitute license objects, and both nested license types
 * route calling-assembly checks through the base class's assembly-compare variant.
 */
using System;
using NationalInstruments.Restricted;

namespace NationalInstruments.Tdms.Internal
{
    internal class TdmsLicenseProvider : LicenseProviderBase
    {
        private const string FileName = "Tdms.lic";
        private LicenseBase _license;

        public TdmsLicenseProvider()
        {
            // The static ring arrays are initialized before any instance constructor runs, so they
            // are ready here although declared later. This virtual call runs inside the
            // constructor, so an override executes before a derived constructor's body.
            _license = GetEvalReleaseLicense(ReleaseLicenseRing, EvalLicenseRing, FileName, "8.9.35.246");
        }

        public override LicenseBase License
        {
            get { return _license; }
        }

        /// <summary>
        /// Returns a beta license built from the ring, file name, version and start and expiry
        /// dates; subclasses can override it.
        /// </summary>
        protected virtual LicenseBase GetBetaLicense(string[] betaLicenseRing, string fileName, string fullVersion, DateTime startDate, DateTime expireDate)
        {
            return new BetaTdmsLicense(betaLicenseRing, fileName, fullVersion, startDate, expireDate);
        }

        protected virtual LicenseBase GetEvalReleaseLicense(string[] releaseLicenseRing, string[] evalLicenseRing, string fileName, string fullVersion)
        {
            return new EvalReleaseTdmsLicense(releaseLicenseRing, evalLicenseRing, fileName, fullVersion);
        }

        /// <summary>
        /// Each ring is a one-element array of license names passed to the license constructors.
        /// </summary>
        private static readonly string[] BetaLicenseRing = new[] { "Tdms" };
        private static readonly string[] ReleaseLicenseRing = new[] { "ReleaseTdms" };
        private static readonly string[] EvalLicenseRing = new[] { "EvalTdms" };

        /// <summary>
        /// Overrides IsCallingAssembly to use the IsCallingAssemblyUsingAssemblyCompare implementation.
        /// </summary>
        private class BetaTdmsLicense : BetaLicense
        {
            public BetaTdmsLicense(string[] requestedLicenseRing, string licenseFileName, string fullVersion, DateTime startDate, DateTime expireDate)
                : base(requestedLicenseRing, licenseFileName, fullVersion, startDate, expireDate)
            {
            }

            protected override bool IsCallingAssembly(Type currentType, Type nextType, Type licensedType)
            {
                return base.IsCallingAssemblyUsingAssemblyCompare(currentType, nextType, licensedType);
            }
        }

        /// <summary>
        /// Overrides IsCallingAssembly to use the IsCallingAssemblyUsingAssemblyCompare implementation.
        /// </summary>
        private class EvalReleaseTdmsLicense : EvalReleaseLicense
        {
            public EvalReleaseTdmsLicense(string[] releaseRing, string[] evalRing, string licenseFileName, string fullVersion)
                : base(releaseRing, evalRing, licenseFileName, fullVersion)
            {
            }

            protected override bool IsCallingAssembly(Type currentType, Type nextType, Type licensedType)
            {
                return base.IsCallingAssemblyUsingAssemblyCompare(currentType, nextType, licensedType);
            }
        }
    }
}
