namespace BelbeZa.MotionBench.Devices.Domain {
	/// <summary>
	/// Firmware variant enumeration.
	/// This enumeration is used to distinguish the various firmware variants in use.
	/// </summary>
	public enum FirmwareVariant {
		/// <summary>Unknown firmware variant.</summary>
		Unknown,

		/// <summary>AMD 5000 firmware.</summary>
		Amd5000,

		/// <summary>AMD 2000 firmware.</summary>
		Amd2000,

		/// <summary>AMT motion firmware variant.</summary>
		Amt,

		/// <summary>TechniSap firmware.</summary>
		TechniSap,

		/// <summary>Gyro firmware.</summary>
		Gyro,

		/// <summary>Knitting machine customised firmware.</summary>
		Knitting,

		/// <summary>TNA customised firmware.</summary>
		Tna,

		/// <summary>DCSM firmware.</summary>
		Dcsm,

		/// <summary>AMD5x firmware.</summary>
		AMD5x,

		/// <summary>AMD5xEEP firmware.</summary>
		AMD5xEEP,

		/// <summary>AMD5xHF or AMD5xHFs firmware.</summary>
		AMD5xHF = 13,
	}
}
