namespace BelbeZa.MotionBench.Standard.Domain.DataLogger
{
    /// <summary>
    /// Holds the index that selects one element of an array parameter, e.g. the data logger's
    /// trigger from the list of logged parameters.
    /// </summary>
    public interface IIndexProvider
    {
        int Index { get; set; }
    }
}
