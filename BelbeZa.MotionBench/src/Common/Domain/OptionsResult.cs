namespace BelbeZa.MotionBench.Common.Domain
{
#pragma warning disable 1591

    /// <summary>
    /// Represents the custom return result for custom functions.
    /// </summary>
    public enum OptionsResult
    {
        Success                 = 0,

        /// <summary>
        /// Failures start at 0x3001, and only Success is zero, so any nonzero value means failure.
        /// </summary>
        ErrorUnknown            = 0x3001,
        ErrorInvalidXml         = 0x3002,
        ErrorInvalidSignature   = 0x3003,
        ErrorExpired            = 0x3004,
        ErrorInvalidPublicKey   = 0x3005,
        ErrorNotFound           = 0x3006,
    }

#pragma warning restore 1591
} // namespace
