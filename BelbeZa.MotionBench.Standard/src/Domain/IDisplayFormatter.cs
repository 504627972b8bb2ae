namespace BelbeZa.MotionBench.Standard.Domain
{
    /// <summary>
    /// Turns a measured value into the text a status row shows.
    /// </summary>
    public interface IDisplayFormatter
    {
        string Format(object value);
    }
}
