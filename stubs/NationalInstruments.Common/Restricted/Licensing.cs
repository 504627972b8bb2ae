// Stand-in for the NationalInstruments.Restricted licensing bases (not served as a package). This stand-in
// never grants a licence: every licence request is refused with a LicenseException, which names the licence
// asked for and the assembly that asked. There is no key and no way around the refusal.
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;

namespace NationalInstruments.Restricted
{
    public abstract class LicenseProviderBase : LicenseProvider
    {
        public abstract LicenseBase License { get; }

        public override License GetLicense(LicenseContext context, Type type, object instance, bool allowExceptions)
        {
            if (allowExceptions)
            {
                LicenseBase license = License;
                string message = string.Format(CultureInfo.InvariantCulture,
                    "No licence ({0}, file {1}, version {2}) is available to {3} for {4}.",
                    license == null ? "none" : license.Names,
                    license == null ? "none" : license.LicenseFileName,
                    license == null ? "none" : license.FullVersion,
                    (license == null ? null : license.FindCallingAssembly(type)) ?? "the caller",
                    type.FullName);
                throw new LicenseException(type, instance, message);
            }
            return null;
        }
    }

    public abstract class LicenseBase
    {
        protected LicenseBase(string[] licenseRing, string licenseFileName, string fullVersion)
        {
            Names = licenseRing == null ? string.Empty : string.Join("/", licenseRing);
            LicenseFileName = licenseFileName;
            FullVersion = fullVersion;
        }

        internal string Names { get; private set; }

        internal string LicenseFileName { get; private set; }

        internal string FullVersion { get; private set; }

        /// <summary>
        /// Default rule: currentType is the licensed type itself and nextType, one frame up the
        /// stack, is any other type.
        /// </summary>
        protected virtual bool IsCallingAssembly(Type currentType, Type nextType, Type licensedType)
        {
            return currentType == licensedType && nextType != licensedType;
        }

        /// <summary>Assembly rule: currentType is in the licensed assembly and nextType is not.</summary>
        protected bool IsCallingAssemblyUsingAssemblyCompare(Type currentType, Type nextType, Type licensedType)
        {
            return currentType.Assembly == licensedType.Assembly && nextType.Assembly != licensedType.Assembly;
        }

        /// <summary>Walks up the stack to the first frame that IsCallingAssembly takes for the caller.</summary>
        internal string FindCallingAssembly(Type licensedType)
        {
            StackFrame[] frames = new StackTrace().GetFrames() ?? new StackFrame[0];
            for (int i = 0; i + 1 < frames.Length; i++)
            {
                Type current = frames[i].GetMethod() == null ? null : frames[i].GetMethod().DeclaringType;
                Type next = frames[i + 1].GetMethod() == null ? null : frames[i + 1].GetMethod().DeclaringType;
                if (current != null && next != null && IsCallingAssembly(current, next, licensedType))
                {
                    return next.Assembly.GetName().Name;
                }
            }
            return null;
        }
    }

    public class BetaLicense : LicenseBase
    {
        public BetaLicense(string[] requestedLicenseRing, string licenseFileName, string fullVersion, DateTime startDate, DateTime expireDate)
            : base(requestedLicenseRing, licenseFileName, fullVersion)
        {
        }
    }

    public class EvalReleaseLicense : LicenseBase
    {
        public EvalReleaseLicense(string[] releaseRing, string[] evalRing, string licenseFileName, string fullVersion)
            : base(Join(releaseRing, evalRing), licenseFileName, fullVersion)
        {
        }

        private static string[] Join(string[] first, string[] second)
        {
            string[] all = new string[(first == null ? 0 : first.Length) + (second == null ? 0 : second.Length)];
            if (first != null)
            {
                first.CopyTo(all, 0);
            }
            if (second != null)
            {
                second.CopyTo(all, all.Length - second.Length);
            }
            return all;
        }
    }
}
