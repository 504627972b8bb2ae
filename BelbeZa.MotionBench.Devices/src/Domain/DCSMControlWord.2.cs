/*
 * Lets a DCSM control word be used as a plain number: the implicit conversions pass its bit-field
 * layout to BitfieldConversion to pack it into, or unpack it from, an integer.
 */
using BelbeZa.MotionBench.Infrastructure.DB;

namespace BelbeZa.MotionBench.Devices.Domain {
	public struct DCSMControlWord {
		public static implicit operator uint(DCSMControlWord controlWord) {
			return (uint)BitfieldConversion.ToLong(controlWord);
		}

		public static implicit operator DCSMControlWord(uint controlWord) {
			return BitfieldConversion.CreateFromInt<DCSMControlWord>(controlWord);
		}

		public static implicit operator DCSMControlWord(int controlWord) {
			return BitfieldConversion.CreateFromInt<DCSMControlWord>((uint)controlWord);
		}

		[BitfieldLength(1)]
		public uint StandaloneMode;

		[BitfieldLength(1)]
		public uint HomingOnInitialisation;

		/// <summary>
		/// The field lengths 1 + 1 + 14 add up to 16 bits.
		/// </summary>
		[BitfieldLength(14)]
		public uint Reserved;
	}
}
