using System.Runtime.InteropServices;

namespace NationalInstruments.Tdms.Internal
{
    /// <summary>
    /// A 16-byte TDMS time stamp as the native library passes it: the fraction of a second in units
    /// of 2^-64 s in the first 8 bytes, then whole seconds since 1904-01-01 00:00 UTC.
    /// </summary>
    [StructLayout(LayoutKind.Explicit, Size = 16)]
    internal struct RawValue
    {
        [FieldOffset(0)]
        public ulong Unsigned;

        [FieldOffset(8)]
        public long Signed;
    }
}
