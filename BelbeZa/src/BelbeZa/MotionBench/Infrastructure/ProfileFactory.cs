/*
 * Loads a comms profile XML file once and picks a fieldbus type from the kinds of variable it
 * holds; that type decides which CoE or SoE classes the Create methods build. The constructor
 * tries LORREVEX.AESEncryptor.LoadXmlDocument first and falls back to a plain file read when that
 * returns false. commsProfile must be set before GetFieldBusType reads it. CreateProfileData keeps
 * one instance for the factory's life, so its cached state is shared by every caller.
 */
using System;
using System.Linq;
using BelbeZa.MotionBench.Devices.Domain.Profiles;
using System.Xml.Serialization;
using System.IO;
using LORREVEX;

namespace BelbeZa.MotionBench.Infrastructure
{
    public class ProfileFactory : IProfileFactory
    {
        private comms_profile_type commsProfile;
        private string profileFileName;
        private ProfileData profileData;

        public ProfileFactory(string profileFileName)
        {
            this.profileFileName = profileFileName;
            
            // The same deserializer callback serves both the encryptor path and the plain file
            // read below.
            Action<Stream> loadFile = (stream) =>
            {
                var serializer = new XmlSerializer(typeof(comms_profile_type));
                commsProfile = (comms_profile_type)serializer.Deserialize(stream);
            };

            //Attempt to decrypt then read
            if (!LORREVEX.AESEncryptor.LoadXmlDocument(this.profileFileName, loadFile))
            {
                //No decryption, just read
                using (var stream = File.Open(this.profileFileName, FileMode.Open, FileAccess.Read))
                {
                    loadFile(stream);
                }
            }

            // The type is computed once here; the Create methods rely on this value and never
            // re-read the file.
            FieldBusType = GetFieldBusType();
        }

        public FieldBusType FieldBusType
        {
            get;
            private set;
        }

        public ProfileMetaData CreateProfileMetaData()
        {
            ProfileMetaData profileMetaData = null;

            // An Unknown fieldbus type matches no case, so null is returned; the same holds in
            // CreateRuntimeScalingInformation.
            switch (FieldBusType)
            {
                case FieldBusType.CoE:
                    profileMetaData = new CoEProfileMetaData();
                    break;
                case FieldBusType.SoE:
                    profileMetaData = new SoEProfileMetaData();
                    break;
            }

            return profileMetaData;
        }

        public RuntimeScalingInformation CreateRuntimeScalingInformation()
        {
            RuntimeScalingInformation runtimeScalingInformation = null;
         
            switch (FieldBusType)
            {
                case FieldBusType.CoE:
                    runtimeScalingInformation = new CoERuntimeScalingInformation();
                    break;
                case FieldBusType.SoE:
                    runtimeScalingInformation = new SoERuntimeScalingInformation();
                    break;
            }

            return runtimeScalingInformation;
        }
      
        public ProfileData CreateProfileData()
        {
            // With an Unknown type profileData stays null, so every call retries and returns null.
            if (this.profileData == null)
            {
                switch (this.FieldBusType)
                {
                    case FieldBusType.CoE:
                        this.profileData = new CoEProfileData(this.commsProfile);
                        break;
                    case FieldBusType.SoE:
                        this.profileData = new SoEProfileData(this.commsProfile);
                        break;
                }
            }

            return this.profileData;
        }
        private FieldBusType GetFieldBusType()
        {
            FieldBusType fieldBusType = FieldBusType.Unknown;
            // SoE wins: a single soe entry is enough even if coe entries are also present. Only a
            // profile with neither kind yields Unknown.
            if (commsProfile.variable_list.Count(x => x.Item.GetType() == typeof(soe_description)) != 0)
            {
                fieldBusType = FieldBusType.SoE;
            }
            else if (commsProfile.variable_list.Count(x => x.Item is coe_description) != 0)
            {
                fieldBusType = FieldBusType.CoE;
            }
            
            return fieldBusType;
        }
    }
}
