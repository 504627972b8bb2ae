namespace BelbeZa.MotionBench.Infrastructure.DB
{
    using System;

    /// <summary>
    /// Bitfield length attribute
    /// Use to annotate structures that contain bitfields:
    /// Example:
    ///    struct Foo
    ///    {
    ///        [BitfieldLength(1)]
    ///        public uint one_bit_bool;
    ///        [BitfieldLength(3)]
    ///        public uint three_bits;
    ///    }
    ///    
    /// </summary>
    sealed class BitfieldLengthAttribute : Attribute
    {
        /// <summary>
        /// Create the attribute with the length of the bitfield in bits.
        /// </summary>
        /// <param name="length">Length of bitfield in bits </param>
        public BitfieldLengthAttribute(uint length)
        {
            // The bit count is stored unchanged; any rule on its range is left to the code that
            // reads the attribute.
            this.Length = length;
        }

        /// <summary>
        /// Length in bits of the bitfield.
        /// </summary>
        public uint Length { get; private set; }
    }
}
