namespace BelbeZa.MotionBench.Standard.Presentation.Views.CurrentControllerTuning
{
    /// <summary>
    /// The current axis a current controller step acts on; index 0 of the d/q arrays is D, 1 is Q.
    /// </summary>
    internal enum InductanceAxis
    {
        D,
        Q
    }
}
