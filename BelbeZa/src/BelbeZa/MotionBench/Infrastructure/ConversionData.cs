/*
 * Bundles what a value conversion needs: meta data, characteristic, runtime device and a scaling
 * flag. ProfileData is not stored; each get asks the device's profile factory for it.
 */
using LORREVEX.RT;

namespace BelbeZa.MotionBench.Infrastructure
{
    public class ConversionData : IConversionData
    {
        public ProfileMetaData ProfileMetaData
        {
            get;
            set;
        }

        public LORREVEX_RTCharacteristic RTCharacteristic
        {
            get;
            set;
        }

        public LORREVEX_RTDevice RtDevice
        {
            get;
            set;
        }

        public bool HasScaling
        {
            get;
            set;
        }

        public ProfileData ProfileData
        {
            get { return RtDevice.dbDevice.ProfileFactory.CreateProfileData(); }
        }
    }
}
