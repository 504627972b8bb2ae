using BelbeZa.MotionBench.Standard.Presentation.Views.VelocityControllerTuning;

namespace BelbeZa.MotionBench.Standard.Presentation.Views
{
    /// <summary>
    /// Strokes the axis with drive controlled stroking and plots estimated and commanded velocity
    /// and the commanded current.
    /// </summary>
    public class VelocityControllerTuningPage : PageModePage
    {
        protected override PageMode CreateMode()
        {
            return new VelocityControllerStepMode(this, this.Drive, this.MeasurementService);
        }
    }
}
