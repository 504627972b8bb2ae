/*
 * Decides whether a device's firmware is new enough by comparing its version with a minimum chosen
 * by major version and firmware variant. Validate asks GetMinimumVersion for that minimum.
 * GetMinimumVersion first looks the variant up in the table for the device's major version. If the
 * variant is not in that table, it falls back to a single minimum for that major. A major version
 * outside 4 to 7 yields no minimum, and Validate reports such devices as unsupported.
 */
namespace BelbeZa.MotionBench.Connections.Applications.Services
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.Composition;
    using Domain;
    using Models;
    using BelbeZa.MotionBench.Common.Applications.Services;

    [Export(typeof(IFirmwareValidationService))]
    [Export]
    public class FirmwareValidationService : IFirmwareValidationService
    {
        /// <summary>
        /// Minimum firmware per variant for major version 4. Every listed variant shares 4.0.1.
        /// </summary>
        private Dictionary<FirmwareVariant, Version> minV4Variants = new Dictionary<FirmwareVariant, Version>
        {
            { FirmwareVariant.Amd2000, new Version(4, 0, 1) },
            { FirmwareVariant.Amt, new Version(4, 0, 1) },
            { FirmwareVariant.Tna, new Version(4, 0, 1) },
            { FirmwareVariant.Dcsm, new Version(4, 0, 1) },
            { FirmwareVariant.AMD5x, new Version(4, 0, 1) },
            { FirmwareVariant.AMD5xHF, new Version(4, 0, 1) }
        };

        private Dictionary<FirmwareVariant, Version> minV5Variants = new Dictionary<FirmwareVariant, Version>
        {
            { FirmwareVariant.Amd2000, new Version(5, 1, 11) },
            { FirmwareVariant.Amt, new Version(5, 1, 11) },
            { FirmwareVariant.Tna, new Version(5, 1, 11) },
            { FirmwareVariant.Dcsm, new Version(5, 1, 11) },
            { FirmwareVariant.AMD5x, new Version(5, 1, 11) },
            { FirmwareVariant.AMD5xHF, new Version(5, 1, 11) }
        };

        /// <summary>
        /// AMD5xHF is the only entry across all tables that differs from its major's fallback
        /// minimum, requiring 6.2.27 instead of 6.1.6.
        /// </summary>
        private Dictionary<FirmwareVariant, Version> minV6Variants = new Dictionary<FirmwareVariant, Version>
        {
            { FirmwareVariant.Amd2000, new Version(6, 1, 6) },
            { FirmwareVariant.Amt, new Version(6, 1, 6) },
            { FirmwareVariant.Tna, new Version(6, 1, 6) },
            { FirmwareVariant.Dcsm, new Version(6, 1, 6) },
            { FirmwareVariant.AMD5x, new Version(6, 1, 6) },
            { FirmwareVariant.AMD5xHF, new Version(6, 2, 27) }
        };

        private Dictionary<FirmwareVariant, Version> minV7Variants = new Dictionary<FirmwareVariant, Version>
        {
            { FirmwareVariant.Amd2000, new Version(7, 0, 1) },
            { FirmwareVariant.Amt, new Version(7, 0, 1) },
            { FirmwareVariant.Tna, new Version(7, 0, 1) },
            { FirmwareVariant.Dcsm, new Version(7, 0, 1) },
            { FirmwareVariant.AMD5x, new Version(7, 0, 1) },
            { FirmwareVariant.AMD5xHF, new Version(7, 0, 1) }
        };

        /// <summary>
        /// These fallbacks are returned when a variant has no entry in the matching table. Each
        /// equals the value most variants share in that table.
        /// </summary>
        private Version minV4 = new Version(4, 0, 1);
        private Version minV5 = new Version(5, 1, 11);
        private Version minV6 = new Version(6, 1, 6);
        private Version minV7 = new Version(7, 0, 1);

        [Import]
        public IOptionsService OptionsService { get; set; }

        /// <summary>
        /// The values equal the major version numbers, so the casts in GetMinimumVersion compare
        /// directly against Version.Major.
        /// </summary>
        private enum SupportedMajorVersions
        {
            Version4 = 4,
            Version5 = 5,
            Version6 = 6,
            Version7 = 7
        }

        /// <summary>
        /// Returns a failure carrying the formatted minimum when the firmware is too old,
        /// Unsupported when no minimum exists for the major version, and Success otherwise.
        /// </summary>
        public ValidationResult Validate(DeviceValidationData deviceInformation)
        {
            Version minimumFirmwareVersion = GetMinimumVersion(deviceInformation);

            if (minimumFirmwareVersion != null)
            {
                // Version.CompareTo orders by major, then minor, build and revision. For example,
                // 6.2.10 on AMD5xHF is below 6.2.27 and fails, while 6.2.10 on Amt clears 6.1.6
                // and passes.
                if (deviceInformation.FirmwareVersion.CompareTo(minimumFirmwareVersion) < 0)
                {
                    return new ValidationResult(string.Format(Properties.Resources.LabelMinimumFirmwareVersion, minimumFirmwareVersion.ToString()));
                }
            }
            else
            {
                // A null minimum means the major version is not one of 4 to 7.
                return ValidationResult.Unsupported;
            }

            return ValidationResult.Success;
        }

        /// <summary>
        /// Returns the per-variant minimum for the device's major version, the fallback minimum for
        /// that major, or null for an unsupported major.
        /// </summary>
        private Version GetMinimumVersion(DeviceValidationData deviceInformation)
        {
            try
            {
                switch (deviceInformation.FirmwareVersion.Major)
                {
                    case (int)SupportedMajorVersions.Version4:
                        return this.minV4Variants[deviceInformation.FirmwareVariant];
                    case (int)SupportedMajorVersions.Version5:
                        return this.minV5Variants[deviceInformation.FirmwareVariant];
                    case (int)SupportedMajorVersions.Version6:
                        return this.minV6Variants[deviceInformation.FirmwareVariant];
                    case (int)SupportedMajorVersions.Version7:
                        return this.minV7Variants[deviceInformation.FirmwareVariant];
                    default:
                        return null;
                }
            }
            catch (KeyNotFoundException)
            {
                // This branch runs when the dictionary indexer throws because the variant has no
                // entry. The same major switch then picks the flat minimum.
                switch (deviceInformation.FirmwareVersion.Major)
                {
                    case (int)SupportedMajorVersions.Version4:
                        return this.minV4;
                    case (int)SupportedMajorVersions.Version5:
                        return this.minV5;
                    case (int)SupportedMajorVersions.Version6:
                        return this.minV6;
                    case (int)SupportedMajorVersions.Version7:
                        return this.minV7;
                    default:
                        return null;
                }
            }
        }
    }
}
