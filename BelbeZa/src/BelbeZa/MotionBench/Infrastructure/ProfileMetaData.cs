using System;
namespace BelbeZa.MotionBench.Infrastructure
{
	/// <summary>
	/// Information about the IDN present in the comms profile
	/// </summary>
	public class ProfileMetaData
	{
		/// <summary>
		/// name of the DSC variable. For SoE this is IDN160 for example
		/// </summary>
		public string Name { get; set; }

		/// <summary>
		/// a user friendly name for the IDN, e.g. "IDN 160: W CNC input regist 1,1"
		/// </summary>
		public string DisplayName { get; set; }

		/// <summary>
		/// name of an IDN used to specify the length of this one
		/// </summary>
		public string ProgramLengthName { get; set; }

		/// <summary>
		/// maximum number of list elements
		/// </summary>
		public Nullable<int> MaxLength { get; set; }

		/// <summary>
		/// gets Profile ID (SoE IDN)
		/// </summary>
		public virtual ProfileId ProfileId { get; set; }

		/// <summary>
		/// Name of the unit shown next to the value. For SoE parameters it is filled from the comms
		/// profile when the unit is given statically.
		/// </summary>
		public string UnitName { get; set; }
		/// <summary>
		/// Size of the record layout. SoEProfileData copies it into the scaling min and max data
		/// sizes.
		/// </summary>
		public int RecordLayoutSize { get; set; }
		public bool HasScaling { get; set; }
		/// <summary>
		/// indicates if the profile data is read only
		/// </summary>
		public bool IsReadonly { get; set; }
	}
}
