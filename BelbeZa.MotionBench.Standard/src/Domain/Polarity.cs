namespace BelbeZa.MotionBench.Standard.Domain
{
    /// <summary>
    /// The level at which a digital input or output is active.
    /// </summary>
    public enum Polarity
    {
        ActiveHigh,
        ActiveLow
    }
}
