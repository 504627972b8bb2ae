using System.Drawing;
using System.Windows.Forms;

namespace BelbeZa.MotionBench.Standard.Presentation.Controls
{
    /// <summary>
    /// A panel with a border of the given colour and width.
    /// </summary>
    public class PanelEx : Panel
    {
        private Color borderColor = SystemColors.ControlDark;
        private int borderWidth = 1;

        public PanelEx()
        {
            this.SetStyle(ControlStyles.ResizeRedraw | ControlStyles.OptimizedDoubleBuffer, true);
        }

        public Color BorderColor
        {
            get { return this.borderColor; }
            set { this.borderColor = value; this.Invalidate(); }
        }

        public int BorderWidth
        {
            get { return this.borderWidth; }
            set { this.borderWidth = value; this.Invalidate(); }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            if (this.borderWidth > 0 && !this.borderColor.IsEmpty)
            {
                using (var pen = new Pen(this.borderColor, this.borderWidth))
                {
                    float offset = this.borderWidth / 2f;
                    e.Graphics.DrawRectangle(pen, offset, offset, this.Width - this.borderWidth, this.Height - this.borderWidth);
                }
            }
        }
    }
}
