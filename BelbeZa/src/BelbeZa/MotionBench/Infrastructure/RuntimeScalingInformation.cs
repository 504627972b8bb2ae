/*
 * Holds a unit name and the raw minimum and maximum, each kept as a 32-bit word with a data type,
 * and turns each into a double by reinterpreting the word according to that type.
 */
using LORREVEX.DB;
namespace BelbeZa.MotionBench.Infrastructure
{
	public class RuntimeScalingInformation
	{
		private MultiDataType sercosMin = new MultiDataType();
		private MultiDataType sercosMax = new MultiDataType();
		/// <summary>
		/// A raw 32-bit value tagged with a data type and a validity flag, all three set together
		/// by SetValue.
		/// </summary>
		public class MultiDataType
		{
			private uint ui32Value;
			private bool dataValid;
			private ASAP2_DataType dataType;

			public bool DataValid { get { return dataValid; } }
			public ASAP2_DataType GetDataType() { return this.dataType; }
			public void SetValue(uint value, ASAP2_DataType type, bool valid) { this.ui32Value = value; this.dataValid = valid; this.dataType = type; }
			public uint GetValue() { return this.ui32Value; }
		}
		public string UnitName { get; set; }
		public MultiDataType SercosMin { get { return sercosMin; } set { sercosMin = value; } }
		public MultiDataType SercosMax { get { return sercosMax; } set { sercosMax = value; } }

		/// <summary>
		/// Return the minimum value read from the drive
		/// includes all scaling
		/// </summary>
		/// <returns></returns>
		public double GetMinValue()
		{
			double result;
			// Only the data type decides the conversion, and the validity flag is not consulted.
			switch (SercosMin.GetDataType())
			{
				case ASAP2_DataType.SBYTE:
				case ASAP2_DataType.SWORD:
					// Byte and word types keep only the low 16 bits, read as signed, so 0x0000FFFF
					// gives -1.
					result = (short)SercosMin.GetValue();
					break;
				case ASAP2_DataType.UBYTE:
				case ASAP2_DataType.UWORD:
					// The low 16 bits are read as unsigned, so 0x0001FFFF gives 65535.
					result = (ushort)SercosMin.GetValue();
					break;
				case ASAP2_DataType.SLONG:
					// The whole word is reinterpreted as signed, so 0xFFFFFFFF gives -1.
					result = (int)SercosMin.GetValue();
					break;
				case ASAP2_DataType.ULONG:
					result = (double)SercosMin.GetValue();
					break;
				default:
					// Any other data type yields 0, whatever value is stored.
					result = 0;
					break;
			}
			return result;
		}
		/// <summary>
		/// Return the maximum value read from the drive
		/// Includes all scaling
		/// </summary>
		/// <returns></returns>
		public double GetMaxValue()
		{
			double result;
			// Same conversion as GetMinValue, applied to SercosMax.
			switch (SercosMax.GetDataType())
			{
				case ASAP2_DataType.SBYTE:
				case ASAP2_DataType.SWORD:
					result = (short)SercosMax.GetValue();
					break;
				case ASAP2_DataType.UBYTE:
				case ASAP2_DataType.UWORD:
					result = (ushort)SercosMax.GetValue();
					break;
				case ASAP2_DataType.SLONG:
					result = (int)SercosMax.GetValue();
					break;
				case ASAP2_DataType.ULONG:
					result = (double)SercosMax.GetValue();
					break;
				default:
					result = 0;
					break;
			}
			return result;
		}
	}
}
