using System;

namespace BelbeZa.MotionBench.Standard.Domain
{
    /// <summary>
    /// One row of a move table. MoveTransitionType is the transition's numeric key, as read from
    /// the drive; MoveTransitionTypeName its name, as written to the drive.
    /// </summary>
    [Serializable]
    public class MoveSegment
    {
        public double StartAcceleration { get; set; }

        public double EndAcceleration { get; set; }

        public UInt16 Dwell { get; set; }

        public UInt16 NextMove { get; set; }

        public double TargetPosition { get; set; }

        public double VelAbsMax { get; set; }

        public bool FirstMove { get; set; }

        public int MoveTransitionType { get; set; }

        public string MoveTransitionTypeName { get; set; }
    }
}
