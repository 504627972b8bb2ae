namespace BelbeZa.MotionBench.Connections.Common
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;

    /// <summary>
    /// A balloon tip with a title and an icon, shown at a point of its control until hidden.
    /// </summary>
    internal class BalloonToolTip
    {
        public ToolTipIcon icon;
        public string strTitle;

        private readonly Control control;
        private ToolTip toolTip;

        public BalloonToolTip(Control control)
        {
            this.control = control ?? throw new ArgumentNullException("control");
        }

        public string StrText { get; set; }

        public void Create()
        {
            this.toolTip = new ToolTip { IsBalloon = true };
        }

        /// <summary>
        /// Shows the tip at the point, in coordinates of the control.
        /// </summary>
        public void Show(Point point)
        {
            this.toolTip.ToolTipIcon = this.icon;
            this.toolTip.ToolTipTitle = this.strTitle;
            this.toolTip.Show(this.StrText, this.control, point);
        }

        /// <summary>
        /// May be called from any thread; the tip is hidden on the control's thread.
        /// </summary>
        public void Hide()
        {
            if (this.control.IsDisposed)
            {
                this.toolTip.Dispose();
            }
            else if (this.control.InvokeRequired)
            {
                this.control.BeginInvoke(new Action(this.Hide));
            }
            else
            {
                this.toolTip.Hide(this.control);
                this.toolTip.Dispose();
            }
        }
    }
}
