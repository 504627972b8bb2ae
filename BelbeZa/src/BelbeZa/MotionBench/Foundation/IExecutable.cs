namespace BelbeZa.MotionBench.Foundation
{
    /// <summary>
    /// Something that runs to an end and can be set back, such as a drive's procedure command or a
    /// gateway's write-access command.
    /// </summary>
    public interface IExecutable
    {
        /// <summary>
        /// Runs to the end and tells how it ended.
        /// </summary>
        ExecuteResult Execute();

        /// <summary>
        /// Sets the command back so that it can run again; a running command is stopped.
        /// </summary>
        void Reset();
    }
}
