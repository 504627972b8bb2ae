namespace BelbeZa.MotionBench.Standard.Domain.DataLogger
{
    /// <summary>
    /// How the data logger compares the (masked) trigger parameter with the trigger value; the
    /// value is the comparison field of the data logger control word.
    /// </summary>
    public enum ComparisonType
    {
        Off,
        EqualTo,
        NotEqualTo,
        GreaterThan,
        LessThan
    }
}
