/*
 * Maps a drive control word onto named bit fields whose widths come from BitfieldLength
 * attributes, and converts implicitly to and from integers through BitfieldConversion.
 */
using BelbeZa.MotionBench.Infrastructure.DB;

namespace BelbeZa.MotionBench.Devices.Domain
{
    public struct DcsmControlWord
    {
        [BitfieldLength(1)]
        public uint StandaloneMode;
        [BitfieldLength(1)]
        public uint HomingOnInitialisation;
        [BitfieldLength(1)]
        public uint Unused;
        [BitfieldLength(1)]
        public uint DisableRisingEdge;
        [BitfieldLength(1)]
        public uint AnalogJogVelocity;
        /// <summary>
        /// The declared widths total 19 bits (five single-bit flags plus 14), so Reserved covers
        /// everything after the flags.
        /// </summary>
        [BitfieldLength(14)]
        public uint Reserved;

        public static implicit operator uint (DcsmControlWord controlWord)
        {
            return (uint)BitfieldConversion.ToLong(controlWord);
        }

        public static implicit operator DcsmControlWord(uint controlWord)
        {
            return BitfieldConversion.CreateFromInt<DcsmControlWord>(controlWord);
        }

        /// <summary>
        /// Casts the int to uint first, so a signed value is converted by its bit pattern, just as
        /// the uint overload does.
        /// </summary>
        public static implicit operator DcsmControlWord(int controlWord)
        {
            return BitfieldConversion.CreateFromInt<DcsmControlWord>((uint)controlWord);
        }
    }
}
