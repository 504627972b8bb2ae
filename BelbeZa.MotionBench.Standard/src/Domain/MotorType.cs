namespace BelbeZa.MotionBench.Standard.Domain
{
    /// <summary>
    /// The kind of motor; bit 0 of MCPOS_biPositionFeedback1Type tells it (see Motor.CheckMotorType).
    /// </summary>
    public enum MotorType
    {
        RotaryMotor,
        LinearMotor
    }
}
