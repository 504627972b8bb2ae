namespace BelbeZa.MotionBench.Foundation
{
    /// <summary>
    /// Where an execution stands.
    /// </summary>
    public enum ExecuteState
    {
        Idle,

        Running
    }
}
