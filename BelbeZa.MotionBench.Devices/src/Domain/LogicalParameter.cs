/*
 * Exposes a device parameter under the display name and profile identifier from its profile
 * metadata. It decides write access from that metadata and from the owning drive. The metadata is
 * required, so a null value fails here rather than on first property access.
 */
namespace BelbeZa.MotionBench.Devices.Domain
{
    using System;

    using BelbeZa.MotionBench.Infrastructure;

    public class LogicalParameter : DeviceParameter
    {
        private ProfileMetaData profileMetaData;

        public LogicalParameter(Parameter parameter, ProfileMetaData profileMetaData, Device device)
            : base(parameter, device)
        {
            if (profileMetaData == null)
                throw new ArgumentNullException("profileMetaData");

            this.profileMetaData = profileMetaData;
        }

        public override string DisplayName
        {
            get
            {
                return this.profileMetaData.DisplayName;
            }
        }

        public override Infrastructure.ProfileId Identifier
        {
            get
            {
                return this.profileMetaData.ProfileId;
            }
        }

        public override bool IsReadOnly
        {
            get
            {
                if (profileMetaData.IsReadonly)
                {
                    return true;
                }

                Drive drive = Device as Drive;

                if (drive != null)
                {
                    // On a drive, None always blocks writes. Protected blocks them when the
                    // characteristic's database entry requires protected write or the parameter is
                    // marked Protected. Other devices rely on the metadata flag alone.
                    if (drive.WriteAccess == DriveWriteAccess.None || (drive.WriteAccess == DriveWriteAccess.Protected && this.RTCharacteristic.dbCharacteristic.ProtectedWrite) || (drive.WriteAccess == DriveWriteAccess.Protected && this.Protected))
                        return true;
                }

                return false;
            }
        }
    }
}
