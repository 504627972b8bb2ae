using System;
using System.Collections.Generic;
using System.Linq;
using LORREVEX.DB;

namespace BelbeZa.MotionBench.Infrastructure
{

	/// <summary>
	/// Profile data for SoE. It fills SoEProfileMetaData with IDN, length and scaling addresses
	/// taken from the comms profile.
	/// </summary>
	public class SoEProfileData : ProfileData
	{	//used for address look up, currently only storing addresses for scaling charachteristics (to use with scaling peekpokers)
		/// <summary>
		/// The key is an address. Values are replaced on ResetProfile, not cleared in place.
		/// </summary>
		Dictionary<int, object> addressCache = new Dictionary<int, object>();
		/// <summary>
		/// Holds the last metadata passed to InitProfileMetaData, or null if that metadata was not
		/// SoE metadata.
		/// </summary>
		SoEProfileMetaData scalingInformation;
		private Item1ChoiceType conversionFactorType;

		#region constructors
		public SoEProfileData(comms_profile_type commsProfile)
			: base(commsProfile)
		{
		}
		#endregion

		#region public properties

		/// <summary>
		/// Returns the address cache generated during use of the profile
		/// </summary>
		public Dictionary<int, object> AddressCache
		{
			get { return this.addressCache; }
		}
		/// <summary>
		/// Returns the prefix of the parameter IDN
		/// </summary>
		public override string IdPrefix
		{
			get { return "IDN"; }
		}
		#endregion
		#region public methods
		/// <summary>
		/// Loads all meta date information from the provided commsProfile for the provided DSC variable name
		/// </summary>
		/// <param name="profileData">meta data of the DSC variable for which to load information</param>
		public override void InitProfileMetaData(ProfileMetaData profileData)
		{
			string name = profileData.Name;
			// SingleOrDefault throws if the profile lists the same name twice.
			variable_description result = this.CommsProfile.variable_list.SingleOrDefault(x => x.name == name);
			if (result == null)
			{
				// An unknown name leaves profileData unchanged.
				return;
			}
			var soeDescription = result.Item as soe_description;
			var scalingAddresses = profileData as SoEProfileMetaData;
			scalingInformation = scalingAddresses;
			if (soeDescription != null && scalingAddresses != null)

			{
				// The IDN text must be decimal, because int.Parse throws on anything else.
				scalingAddresses.ProfileId = new ProfileId(int.Parse(soeDescription.idn));
				scalingAddresses.ProfileId.DisplayFormat = ProfileId.DisplayFormatType.Dec;
				scalingAddresses.IsReadonly = soeDescription.@readonly;
				scalingAddresses.ProgramLengthName = soeDescription.program_length;
				if (result.array != null)
				{
					scalingAddresses.MaxLength = int.Parse(result.array);
				}
				if ((soeDescription.display_information) != null)
				{
					string dataAddress = soeDescription.display_information.scaling_data_address;
					// The literal "NULL" is treated the same as an empty string, meaning no
					// address.
					if (!String.IsNullOrEmpty(dataAddress) && dataAddress != "NULL")
					{	//Set the scaling data address
						// The address text is hex. For example, "1A0" gives 416.
						scalingAddresses.SercosScalingDataAddress = Convert.ToUInt32(dataAddress, 16);
						//initial offset
						int initalOffset = this.CommsProfile.soe_scaling_types.GetIntialOffset();
						//set the static scaling information on the scaling information
						this.CommsProfile.soe_scaling_types.SetSoEScalingInformation(scalingAddresses);
						//calculate all scaling addresses
						scalingAddresses.CalculateAddresses(initalOffset);
					}
					dataAddress = soeDescription.display_information.scaling_min_address;
					if (!String.IsNullOrEmpty(dataAddress) && dataAddress != "NULL")
					{	//Set the scaling min address
						scalingAddresses.SercosScalingMinAddress = Convert.ToUInt32(dataAddress, 16);
					}
					else
					{
						// 0 marks that there is no min address.
						scalingAddresses.SercosScalingMinAddress = 0;
					}
					dataAddress = soeDescription.display_information.scaling_max_address;
					if (!String.IsNullOrEmpty(dataAddress) && dataAddress != "NULL")
					{	//Set the scaling max address
						scalingAddresses.SercosScalingMaxAddress = Convert.ToUInt32(dataAddress, 16);
					}
					else
					{
						scalingAddresses.SercosScalingMaxAddress = 0;
					}

					// Min and max are read with the record layout size of this parameter.
					scalingAddresses.SercosScalingMinDataSize = profileData.RecordLayoutSize;
					scalingAddresses.SercosScalingMaxDataSize = profileData.RecordLayoutSize;
					if (soeDescription.display_information.ItemElementName == ItemChoiceType.sercos_unit_stat)
					{	//Set the sercos unit from csrobot.xml
						scalingAddresses.UnitName = soeDescription.display_information.Item;
					}
					else
					{	//Set the sercos unit address
						// Here Item holds a hex address instead of the unit text.
						scalingAddresses.SercosUnitDynAddressPointer = Convert.ToUInt32(soeDescription.display_information.Item, 16);
					}
					this.conversionFactorType = soeDescription.display_information.Item1ElementName;
					if (this.conversionFactorType == Item1ChoiceType.sercos_conversion_factor_dyn_address)
					{	//Set the sercos scaling addr of conversion factor dyn
						scalingAddresses.SercosScalingConversionFactorDynAddress = Convert.ToUInt32(soeDescription.display_information.Item1, 16);
					}
					else
					{	//Set the sercos scaling conversion factor from csrobot.xml
						// The static conversion factor is parsed as decimal, while the dyn variant
						// above is hex.
						scalingAddresses.SercosScalingConversionFactorStat = uint.Parse(soeDescription.display_information.Item1);
					}
					if (soeDescription.display_information.Item2ElementName == Item2ChoiceType.sercos_decimal_display_dyn_address)
					{	//Set the sercos decimal factor addr
						scalingAddresses.SercosScalingDecimalDisplayDynAddress = Convert.ToUInt32(soeDescription.display_information.Item2, 16);
					}
					else
					{	//Set the sercos decimal factor from csrobot.xml
						// The static decimals are decimal, while the dyn address is hex.
						scalingAddresses.SercosScalingDecimalDisplayStat = uint.Parse(soeDescription.display_information.Item2);
					}
				}
			}
		}
		#endregion
		#region private methods
		/// <summary>
		/// Resets the profile data to its initial state by clearing any cached addresses.
		/// </summary>
		public override void ResetProfile()
		{
			// A new instance is created, so any reference taken earlier through AddressCache keeps
			// the old entries.
			this.addressCache = new Dictionary<int, object>();
		}
		#endregion
	}
}
