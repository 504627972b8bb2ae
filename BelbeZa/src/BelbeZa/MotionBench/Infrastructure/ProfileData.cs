/*
 * Abstract base for a fieldbus-specific view of a deserialized comms profile. The profile is fixed
 * at construction, and subclasses supply the id prefix, the meta-data setup and the reset.
 */
using BelbeZa.MotionBench.Devices.Domain.Profiles;

namespace BelbeZa.MotionBench.Infrastructure
{
    public abstract class ProfileData
    {
        public ProfileData(comms_profile_type commsProfile)
        {
            CommsProfile = commsProfile;
        }

        public comms_profile_type CommsProfile
        {
            get;
            private set;
        }

        public abstract string IdPrefix
        {
            get;
        }

        /// <summary>
        /// Initilises the profile meta data options.
        /// </summary>
        /// <param name="profileMetaData">The profile meta data.</param>
        public abstract void InitProfileMetaData(ProfileMetaData profileMetaData);

        public abstract void ResetProfile();
    }
}
