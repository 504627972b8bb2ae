namespace LORREVEX.DB
{
    /// <summary>
    /// Even values are unsigned and odd are signed for the integer types, covering 1, 2, 4 and 8
    /// bytes in pairs.
    /// </summary>
    public enum ASAP2_DataType
    {
        // Integers
        UBYTE = 0,
        SBYTE = 1,
        UWORD = 2,
        SWORD = 3,
        ULONG = 4,
        SLONG = 5,
        A_UINT64 = 6,
        A_INT64 = 7,
        // Floating Points
        FLOAT32_IEEE = 8,
        FLOAT64_IEEE = 9,
        // Structured record layout; the device converter treats its scaling by firmware version
        DT_STRUCTURE = 10
    }
}
