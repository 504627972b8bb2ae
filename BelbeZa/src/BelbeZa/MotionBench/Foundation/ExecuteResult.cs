namespace BelbeZa.MotionBench.Foundation
{
    /// <summary>
    /// How an execution ended.
    /// </summary>
    public enum ExecuteResult
    {
        Success,

        Failed
    }
}
