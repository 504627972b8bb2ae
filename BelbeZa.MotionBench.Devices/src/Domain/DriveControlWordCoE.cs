/*
 * Maps a CoE drive control word onto named bit fields sized by BitfieldLength attributes, with
 * implicit conversions to and from uint through BitfieldConversion.
 */
using BelbeZa.MotionBench.Infrastructure.DB;

namespace BelbeZa.MotionBench.Devices.Domain
{
    public struct DriveControlWordCoE
    {
        [BitfieldLength(1)]
        public uint SwitchOn;
        [BitfieldLength(1)]
        public uint EnableVoltage;
        [BitfieldLength(1)]
        public uint QuickStop;
        [BitfieldLength(1)]
        public uint EnableOperation;

        /// <summary>
        /// Three bits wide, so OperationMode holds 0 to 7; the declared widths total 16 bits.
        /// </summary>
        [BitfieldLength(3)]
        public uint OperationMode;
        [BitfieldLength(1)]
        public uint ResetFault;
        [BitfieldLength(1)]
        public uint Halt;
        [BitfieldLength(7)]
        public uint Resesrved;

        public static implicit operator uint (DriveControlWordCoE controlWord)
        {
            return (uint)BitfieldConversion.ToLong(controlWord);
        }

        /// <summary>
        /// This type defines only a uint conversion and no int overload.
        /// </summary>
        public static implicit operator DriveControlWordCoE(uint controlWord)
        {
            return BitfieldConversion.CreateFromInt<DriveControlWordCoE>(controlWord);
        }
    }
}
