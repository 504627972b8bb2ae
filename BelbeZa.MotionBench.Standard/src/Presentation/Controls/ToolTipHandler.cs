using System.Drawing;
using System.Windows.Forms;

namespace BelbeZa.MotionBench.Standard.Presentation.Controls
{
    /// <summary>
    /// Shows the tool tip of a disabled control. A disabled control gets no mouse events, so the
    /// handler follows the mouse over its parents and shows the control's text from the given
    /// tool tip while the mouse is over it.
    /// </summary>
    public class ToolTipHandler
    {
        private readonly ToolTip toolTip;
        private Control shownFor;

        public ToolTipHandler(Control owner, ToolTip toolTip)
        {
            this.toolTip = toolTip;
            this.Attach(owner);
        }

        private void Attach(Control control)
        {
            control.MouseMove += this.Control_MouseMove;
            control.MouseLeave += this.Control_MouseLeave;
            control.ControlAdded += (s, e) => this.Attach(e.Control);

            foreach (Control child in control.Controls)
            {
                this.Attach(child);
            }
        }

        private void Control_MouseMove(object sender, MouseEventArgs e)
        {
            var parent = (Control)sender;
            var child = parent.GetChildAtPoint(e.Location, GetChildAtPointSkip.Invisible);
            string text = child != null && !child.Enabled ? this.toolTip.GetToolTip(child) : null;

            if (string.IsNullOrEmpty(text))
            {
                this.Hide(parent);
            }
            else if (child != this.shownFor)
            {
                this.shownFor = child;
                this.toolTip.Show(text, parent, new Point(e.X, e.Y + 16));
            }
        }

        private void Control_MouseLeave(object sender, System.EventArgs e)
        {
            this.Hide((Control)sender);
        }

        private void Hide(Control parent)
        {
            if (this.shownFor != null)
            {
                this.toolTip.Hide(parent);
                this.shownFor = null;
            }
        }
    }
}
