namespace BelbeZa.MotionBench.Standard.Domain.DataLogger
{
    /// <summary>
    /// What starts a data logger recording: a trigger parameter compared with the trigger value,
    /// a class 1 diagnostic (fault), or the recording command itself.
    /// </summary>
    public enum TriggerType
    {
        IdnControlledTrigger,
        FaultControlledTrigger,
        Manual
    }
}
