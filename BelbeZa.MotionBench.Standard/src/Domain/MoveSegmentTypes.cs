namespace BelbeZa.MotionBench.Standard.Domain
{
    /// <summary>
    /// The columns of a move table; each names one move table array of the drive.
    /// </summary>
    public enum MoveSegmentTypes
    {
        StartAcceleration,
        EndAcceleration,
        Dwell,
        FollowingMove,
        Position,
        Speed,
        MoveTransition
    }
}
