/*
 * Describes a packed flag word through BitfieldLength attributes: four one-bit flags separated by
 * reserved spans of nine and three bits.
 */
namespace BelbeZa.MotionBench.Infrastructure.DB
{
    public struct AuthorityFlags
    {
        [BitfieldLength(1)] public uint UnitySet;
        [BitfieldLength(9)] public uint Reserved;
        [BitfieldLength(1)] public uint ProtectedWrite;
        [BitfieldLength(3)] public uint Reserved1;
        [BitfieldLength(1)] public uint ModbusEnabled;
        [BitfieldLength(1)] public uint SERCOSEnabled;
    }
}
