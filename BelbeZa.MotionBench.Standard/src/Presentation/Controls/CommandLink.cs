using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace BelbeZa.MotionBench.Standard.Presentation.Controls
{
    /// <summary>
    /// A command link button: its text as a title, and under it a description of what the
    /// command does.
    /// </summary>
    public class CommandLink : Button
    {
        private string description = string.Empty;

        public CommandLink()
        {
            this.TextAlign = ContentAlignment.TopLeft;
            this.Padding = new Padding(6);
        }

        [DefaultValue("")]
        public string Description
        {
            get { return this.description; }
            set
            {
                this.description = value ?? string.Empty;
                this.Invalidate();
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            // The title takes the first line; the description is wrapped below it.
            int top = this.Padding.Top + this.Font.Height + 6;
            Rectangle bounds = new Rectangle(this.Padding.Left + 6, top, this.Width - this.Padding.Horizontal - 12, this.Height - top - this.Padding.Bottom);
            TextRenderer.DrawText(e.Graphics, this.description, this.Font, bounds, this.Enabled ? this.ForeColor : SystemColors.GrayText, TextFormatFlags.WordBreak | TextFormatFlags.Left | TextFormatFlags.Top);
        }
    }
}
