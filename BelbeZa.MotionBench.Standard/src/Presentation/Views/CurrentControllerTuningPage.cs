using BelbeZa.MotionBench.Standard.Presentation.Views.CurrentControllerTuning;

namespace BelbeZa.MotionBench.Standard.Presentation.Views
{
    /// <summary>
    /// Steps the D or Q current command and plots the estimated and commanded current.
    /// </summary>
    public class CurrentControllerTuningPage : PageModePage
    {
        protected override PageMode CreateMode()
        {
            return new CurrentControllerStepMode(this, this.Drive, this.MeasurementService);
        }
    }
}
