
/*
 * Maps a drive ProductCode to yes/no capability flags through five extension methods, each a
 * switch whose listed cases return true and whose default returns false. The methods share no
 * state, so they can be called in any order and combined freely. For Mk3 codes, the I/O and HDSL
 * checks test the Type suffix. The 5X and SoE checks list all six Mk3 suffix combinations. An
 * integer cast to ProductCode that matches no named case falls to the default and reports false
 * everywhere.
 */
namespace BelbeZa.MotionBench.Connections.Domain
{
    /// <summary>
    /// Capability lookups by drive model; any code not listed, including new models, reports false,
    /// so each new ProductCode must be added to every relevant switch.
    /// </summary>
    public static class ProductCodes
    {
		/// <summary>
		/// Only models with an I/O expansion are listed; across the Mk3 types that means the
		/// 001_xxx variants.
		/// </summary>
		public static bool HasIO(this ProductCode productCode)
		{
			// The cases fall through to one shared return, so adding a model means inserting one
			// case label above the return.
			switch (productCode)
			{
				// The plain AMD2000/AMD5000 models and all four STO variants, CoE and SoE alike,
				// report I/O; the plain AMD5X models and AMD5X_HIL do not.
				case ProductCode.AMD2000_3A:
				case ProductCode.AMD2000_9A:
				case ProductCode.AMD5000_35A:
				case ProductCode.AMD5000_6A:
				case ProductCode.AMD2000_9A_STO_CoE:
				case ProductCode.AMD2000_3A_STO_CoE:
				case ProductCode.AMD2000_9A_STO_SoE:
				case ProductCode.AMD2000_3A_STO_SoE:
				case ProductCode.AMD2000_20A_STO_SoE:
				case ProductCode.AMD2000_15A_STO_SoE:
				// Type_001_000 has I/O but no HDSL expansion, whereas Type_001_001 below has both.
				case ProductCode.AMD5X_Mk3_20A_Type_001_000:
				case ProductCode.AMD5X_Mk3_12A_Type_001_000:
				case ProductCode.AMD5X_Mk3_35A_Type_001_000:
				case ProductCode.AMD5X_Mk3_55A_Type_001_000:
				case ProductCode.AMD5X_Mk3_3A_Type_001_000:
				case ProductCode.AMD5X_Mk3_6A_Type_001_000:
				case ProductCode.AMD5X_Mk3_20A_Type_001_001:
				case ProductCode.AMD5X_Mk3_12A_Type_001_001:
				case ProductCode.AMD5X_Mk3_35A_Type_001_001:
				case ProductCode.AMD5X_Mk3_55A_Type_001_001:
				case ProductCode.AMD5X_Mk3_3A_Type_001_001:
				case ProductCode.AMD5X_Mk3_6A_Type_001_001:
				// Type_001_002 has I/O but is absent from the HDSL list, so it has I/O without
				// that expansion.
				case ProductCode.AMD5X_Mk3_20A_Type_001_002:
				case ProductCode.AMD5X_Mk3_12A_Type_001_002:
				case ProductCode.AMD5X_Mk3_35A_Type_001_002:
				case ProductCode.AMD5X_Mk3_55A_Type_001_002:
				case ProductCode.AMD5X_Mk3_3A_Type_001_002:
				case ProductCode.AMD5X_Mk3_6A_Type_001_002:
					 return true;
				// For example AMD5X_HIL and AMD5X_Mk3_6A_Type_000_001 both reach this branch.
				default:
					 return false;
			} 
		}
		
		/// <summary>
		/// Across the Mk3 types, only the xxx_001 variants are listed.
		/// </summary>
		public static bool HasHdslEncoderExpansion(this ProductCode productCode)
		{
			// No AMD2000, AMD5000 or pre-Mk3 AMD5X code appears, so only Mk3 drives can report
			// this expansion.
			switch (productCode)
			{
				// Type_000_001 gives the expansion without I/O; Type_001_001 below gives both. For
				// example, AMD5X_Mk3_12A_Type_001_001 is true here and in HasIO.
				case ProductCode.AMD5X_Mk3_20A_Type_000_001:
				case ProductCode.AMD5X_Mk3_12A_Type_000_001:
				case ProductCode.AMD5X_Mk3_35A_Type_000_001:
				case ProductCode.AMD5X_Mk3_55A_Type_000_001:
				case ProductCode.AMD5X_Mk3_3A_Type_000_001:
				case ProductCode.AMD5X_Mk3_6A_Type_000_001:
				case ProductCode.AMD5X_Mk3_20A_Type_001_001:
				case ProductCode.AMD5X_Mk3_12A_Type_001_001:
				case ProductCode.AMD5X_Mk3_35A_Type_001_001:
				case ProductCode.AMD5X_Mk3_55A_Type_001_001:
				case ProductCode.AMD5X_Mk3_3A_Type_001_001:
				case ProductCode.AMD5X_Mk3_6A_Type_001_001:
					 return true;
				default:
					 // Type_000_000, Type_001_000, Type_000_002 and Type_001_002 all end here.
					 return false;
			} 
		}

		/// <summary>
		/// Includes the HIL model with the real 5X drives.
		/// </summary>
		public static bool Is5x(this ProductCode productCode)
		{
			// AMD5000 codes are not listed, so they are not treated as 5X despite sharing other
			// capabilities with the AMD5X drives.
			switch (productCode)
			{
				// The six original AMD5X current ratings come first, followed by the same six
				// ratings for each Mk3 suffix combination.
				case ProductCode.AMD5X_20A:
				case ProductCode.AMD5X_12A:
				case ProductCode.AMD5X_35A:
				case ProductCode.AMD5X_55A:
				case ProductCode.AMD5X_3A:
				case ProductCode.AMD5X_6A:
				// Six suffix combinations times six ratings give the 36 Mk3 cases, all reporting
				// true.
				case ProductCode.AMD5X_Mk3_20A_Type_000_000:
				case ProductCode.AMD5X_Mk3_12A_Type_000_000:
				case ProductCode.AMD5X_Mk3_35A_Type_000_000:
				case ProductCode.AMD5X_Mk3_55A_Type_000_000:
				case ProductCode.AMD5X_Mk3_3A_Type_000_000:
				case ProductCode.AMD5X_Mk3_6A_Type_000_000:
				case ProductCode.AMD5X_Mk3_20A_Type_001_000:
				case ProductCode.AMD5X_Mk3_12A_Type_001_000:
				case ProductCode.AMD5X_Mk3_35A_Type_001_000:
				case ProductCode.AMD5X_Mk3_55A_Type_001_000:
				case ProductCode.AMD5X_Mk3_3A_Type_001_000:
				case ProductCode.AMD5X_Mk3_6A_Type_001_000:
				case ProductCode.AMD5X_Mk3_20A_Type_000_001:
				case ProductCode.AMD5X_Mk3_12A_Type_000_001:
				case ProductCode.AMD5X_Mk3_35A_Type_000_001:
				case ProductCode.AMD5X_Mk3_55A_Type_000_001:
				case ProductCode.AMD5X_Mk3_3A_Type_000_001:
				case ProductCode.AMD5X_Mk3_6A_Type_000_001:
				case ProductCode.AMD5X_Mk3_20A_Type_000_002:
				case ProductCode.AMD5X_Mk3_12A_Type_000_002:
				case ProductCode.AMD5X_Mk3_35A_Type_000_002:
				case ProductCode.AMD5X_Mk3_55A_Type_000_002:
				case ProductCode.AMD5X_Mk3_3A_Type_000_002:
				case ProductCode.AMD5X_Mk3_6A_Type_000_002:
				case ProductCode.AMD5X_Mk3_20A_Type_001_001:
				case ProductCode.AMD5X_Mk3_12A_Type_001_001:
				case ProductCode.AMD5X_Mk3_35A_Type_001_001:
				case ProductCode.AMD5X_Mk3_55A_Type_001_001:
				case ProductCode.AMD5X_Mk3_3A_Type_001_001:
				case ProductCode.AMD5X_Mk3_6A_Type_001_001:
				case ProductCode.AMD5X_Mk3_20A_Type_001_002:
				case ProductCode.AMD5X_Mk3_12A_Type_001_002:
				case ProductCode.AMD5X_Mk3_35A_Type_001_002:
				case ProductCode.AMD5X_Mk3_55A_Type_001_002:
				case ProductCode.AMD5X_Mk3_3A_Type_001_002:
				case ProductCode.AMD5X_Mk3_6A_Type_001_002:
				// AMD5X_HIL is 5X and SoE but has neither I/O nor HDSL in the lists above.
				case ProductCode.AMD5X_HIL:
					return true;
				default:
					return false;
			}
		}

		/// <summary>
		/// Every model except the two CoE variants is listed here, so SoE and CoE are mutually
		/// exclusive for the shown codes.
		/// </summary>
		public static bool HasSoeFieldBus(this ProductCode productCode)
		{
			// Compared with Is5x, this list adds the plain AMD2000/AMD5000 models and the STO SoE
			// variants. Every code that Is5x reports true is also true here.
			switch (productCode)
			{
				// These four plain models report both SoE and I/O.
				case ProductCode.AMD2000_3A:
				case ProductCode.AMD2000_9A:
				case ProductCode.AMD5000_35A:
				case ProductCode.AMD5000_6A:
				case ProductCode.AMD2000_9A_STO_SoE:
				case ProductCode.AMD2000_3A_STO_SoE:
				case ProductCode.AMD5X_20A:
				case ProductCode.AMD5X_12A:
				case ProductCode.AMD5X_35A:
				case ProductCode.AMD5X_55A:
				case ProductCode.AMD2000_20A_STO_SoE:
				case ProductCode.AMD5X_3A:
				case ProductCode.AMD5X_6A:
				case ProductCode.AMD2000_15A_STO_SoE:
				case ProductCode.AMD5X_Mk3_20A_Type_000_000:
				case ProductCode.AMD5X_Mk3_12A_Type_000_000:
				case ProductCode.AMD5X_Mk3_35A_Type_000_000:
				case ProductCode.AMD5X_Mk3_55A_Type_000_000:
				case ProductCode.AMD5X_Mk3_3A_Type_000_000:
				case ProductCode.AMD5X_Mk3_6A_Type_000_000:
				case ProductCode.AMD5X_Mk3_20A_Type_001_000:
				case ProductCode.AMD5X_Mk3_12A_Type_001_000:
				case ProductCode.AMD5X_Mk3_35A_Type_001_000:
				case ProductCode.AMD5X_Mk3_55A_Type_001_000:
				case ProductCode.AMD5X_Mk3_3A_Type_001_000:
				case ProductCode.AMD5X_Mk3_6A_Type_001_000:
				case ProductCode.AMD5X_Mk3_20A_Type_000_001:
				case ProductCode.AMD5X_Mk3_12A_Type_000_001:
				case ProductCode.AMD5X_Mk3_35A_Type_000_001:
				case ProductCode.AMD5X_Mk3_55A_Type_000_001:
				case ProductCode.AMD5X_Mk3_3A_Type_000_001:
				case ProductCode.AMD5X_Mk3_6A_Type_000_001:
				case ProductCode.AMD5X_Mk3_20A_Type_000_002:
				case ProductCode.AMD5X_Mk3_12A_Type_000_002:
				case ProductCode.AMD5X_Mk3_35A_Type_000_002:
				case ProductCode.AMD5X_Mk3_55A_Type_000_002:
				case ProductCode.AMD5X_Mk3_3A_Type_000_002:
				case ProductCode.AMD5X_Mk3_6A_Type_000_002:
				case ProductCode.AMD5X_Mk3_20A_Type_001_001:
				case ProductCode.AMD5X_Mk3_12A_Type_001_001:
				case ProductCode.AMD5X_Mk3_35A_Type_001_001:
				case ProductCode.AMD5X_Mk3_55A_Type_001_001:
				case ProductCode.AMD5X_Mk3_3A_Type_001_001:
				case ProductCode.AMD5X_Mk3_6A_Type_001_001:
				case ProductCode.AMD5X_Mk3_20A_Type_001_002:
				case ProductCode.AMD5X_Mk3_12A_Type_001_002:
				case ProductCode.AMD5X_Mk3_35A_Type_001_002:
				case ProductCode.AMD5X_Mk3_55A_Type_001_002:
				case ProductCode.AMD5X_Mk3_3A_Type_001_002:
				case ProductCode.AMD5X_Mk3_6A_Type_001_002:
				// For example, AMD5X_HIL returns true here, true in Is5x, and false in HasIO,
				// HasHdslEncoderExpansion and HasCoeFieldBus.
				case ProductCode.AMD5X_HIL:
					return true;
				default:
					return false;
			}
		}

		/// <summary>
		/// Only the two STO CoE drives use the CoE field bus.
		/// </summary>
		public static bool HasCoeFieldBus(this ProductCode productCode)
		{
			// A code true here is false in HasSoeFieldBus and Is5x, but true in HasIO, which lists
			// both CoE variants.
			switch (productCode)
			{
				// Any new CoE model must be added here and left out of HasSoeFieldBus to keep the
				// two field-bus checks exclusive.
				case ProductCode.AMD2000_9A_STO_CoE:
				case ProductCode.AMD2000_3A_STO_CoE:
					return true;
				default:
					return false;
			}
		}
	}
}
