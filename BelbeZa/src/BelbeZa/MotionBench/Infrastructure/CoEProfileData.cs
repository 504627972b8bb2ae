/*
 * Holds the CoE side of a parsed comms profile: a per-address cache of values read from the
 * device, and the step that fills a CoE meta-data object from the profile variable of the same
 * name. AddressReader checks AddressCache before each device read and adds to it afterwards, so a
 * repeat read of an address returns the cached value until ResetProfile is called.
 */
using System.Collections.Generic;
using System.Linq;
using BelbeZa.MotionBench.Infrastructure;

namespace BelbeZa.MotionBench.Infrastructure
{
    public class CoEProfileData:ProfileData
    {
        private Dictionary<int, object> addressCache = new Dictionary<int, object>();

        public CoEProfileData(comms_profile_type commsProfile)
            : base(commsProfile)
        {

        }

        public Dictionary<int, object> AddressCache
        {
            get
            {
                return addressCache;
            }
        }

        /// <summary>
        /// Initilises the profile meta data options.
        /// </summary>
        /// <param name="profileData">The profile data.</param>
        public override void InitProfileMetaData(ProfileMetaData profileData)
        {
            string name = profileData.Name;
            // SingleOrDefault throws InvalidOperationException if two variables share this name;
            // when none is found it returns null, and the meta data is left untouched.
            variable_description variabledescription = CommsProfile.variable_list.SingleOrDefault(x => x.name == name);

            if (null == variabledescription)
            {
                return;
            }

            coe_description description = variabledescription.Item as coe_description;

            CoEProfileMetaData coeProfileData = profileData as CoEProfileMetaData;

            if (description != null && coeProfileData != null && description.object_list != null && description.object_list.Length > 0)
            {
                coe_object_description objectDescription = description.object_list[0];
                coeProfileData.ObjectDescription = objectDescription;
                // Index is parsed as hex and subindex as decimal, so index "10" with subindex "10"
                // gives ProfileId(16, 10).
                coeProfileData.ProfileId = new ProfileId(System.Convert.ToInt32(objectDescription.index, 16), System.Convert.ToInt32(objectDescription.subindex_entry[0].subindex, 10));
                coeProfileData.ProfileId.DisplayFormat = ProfileId.DisplayFormatType.Hex;
                coeProfileData.IsReadonly = objectDescription.subindex_entry[0].@readonly;
            }
        }

        public override string IdPrefix
        {
            get
            {
                return "Object ID";
            }
        }


        public override void ResetProfile()
        {
            // A new dictionary replaces the old one rather than being cleared, so any reference
            // obtained earlier from AddressCache keeps its entries.
            this.addressCache = new Dictionary<int, object>();
        }
    }
}
