using System.Windows.Forms;

namespace BelbeZa.MotionBench.Foundation
{
    /// <summary>
    /// Holds back a control's layout while many of its children change, and lays it out and
    /// redraws it once when resumed.
    /// </summary>
    internal static class ControlExtensions
    {
        public static void SuspendDrawing(this Control control)
        {
            control.SuspendLayout();
        }

        public static void ResumeDrawing(this Control control)
        {
            control.ResumeDrawing(true);
        }

        public static void ResumeDrawing(this Control control, bool redraw)
        {
            control.ResumeLayout(true);

            if (redraw)
            {
                control.Refresh();
            }
        }
    }
}
