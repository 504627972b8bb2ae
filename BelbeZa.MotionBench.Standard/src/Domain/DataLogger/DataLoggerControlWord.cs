using BelbeZa.MotionBench.Infrastructure.DB;

namespace BelbeZa.MotionBench.Standard.Domain.DataLogger
{
    /// <summary>
    /// OSDL_biDataLog_ControlWord packed as bit fields in declaration order, 16 bits in total:
    /// the trigger comparison (a <see cref="ComparisonType"/>), the automatic trigger bit (set:
    /// the logger records at once, as in manual mode), and the element of the trigger parameter
    /// that is compared.
    /// </summary>
    public struct DataLoggerControlWord
    {
        [BitfieldLength(3)]
        public uint ComparisonType;

        [BitfieldLength(1)]
        public uint AutomaticTrigger;

        [BitfieldLength(8)]
        public uint TriggerIDNIndex;

        [BitfieldLength(4)]
        public uint Reserved;
    }
}
