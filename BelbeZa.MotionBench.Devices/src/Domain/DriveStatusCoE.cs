/*
 * Maps a CoE drive status word onto named bit fields sized by BitfieldLength attributes, and
 * converts implicitly between the struct and uint or int values through BitfieldConversion.
 */
using BelbeZa.MotionBench.Infrastructure.DB;

namespace BelbeZa.MotionBench.Devices.Domain
{
    public struct DriveStatusCoE
    {
        [BitfieldLength(1)]
        public uint Ready;
        [BitfieldLength(1)]
        public uint SwitchedOn;
        [BitfieldLength(1)]
        public uint OperationEnabled;
        [BitfieldLength(1)]
        public uint Fault;
        [BitfieldLength(1)]
        public uint VoltageEnabled;
        [BitfieldLength(1)]
        public uint QuickStop;
        [BitfieldLength(1)]
        public uint SwitcheOnDisabled;
        [BitfieldLength(1)]
        public uint Warning;

        /// <summary>
        /// The next four single-bit flags follow the first eight, making twelve one-bit fields
        /// before the two-bit groups.
        /// </summary>
        [BitfieldLength(1)]
        public uint Aborted;
        [BitfieldLength(1)]
        public uint Remote;
        [BitfieldLength(1)]
        public uint TargetReached;
        [BitfieldLength(1)]
        public uint InternalLimitActive;

        /// <summary>
        /// OperationMode and Manufacturer are each two bits wide, so each holds 0 to 3; the
        /// declared widths total 16 bits.
        /// </summary>
        [BitfieldLength(2)]
        public uint OperationMode;
        [BitfieldLength(2)]
        public uint Manufacturer;

        public static implicit operator uint(DriveStatusCoE controlWord)
        {
            return (uint)BitfieldConversion.ToLong(controlWord);
        }

        public static implicit operator DriveStatusCoE(uint controlWord)
        {
            return BitfieldConversion.CreateFromInt<DriveStatusCoE>(controlWord);
        }

        /// <summary>
        /// The int is cast to uint before conversion, so a negative value is decoded from its bit
        /// pattern.
        /// </summary>
        public static implicit operator DriveStatusCoE(int controlWord)
        {
            return BitfieldConversion.CreateFromInt<DriveStatusCoE>((uint)controlWord);
        }
    }
}
